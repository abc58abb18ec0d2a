/*
 * Checks an action made of a command word, an executable path and a flag. When every check passes,
 * it switches to the wait-for-external-process screen and redraws; each failed check shows its own
 * error and stops.
 */
using System;
using System.IO;
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
  public class ButtonsWithExecuteCommand : ButtonBase
  {
    public ButtonsWithExecuteCommand(BusinessLogicControllerComponent controller) : base(controller)
    {
    }

    public override void Action()
    {
      string command = Controller.ControllerUserAction;

      if (string.IsNullOrWhiteSpace(command))
      {
        Controller.ShowError(InternalMessage.EmptyCommandExecutionString);
        return;
      }

      // The string is split on single spaces. The first token is skipped, the last is the flag,
      // and the tokens between are rejoined so that paths with spaces survive: "X C:\My Apps\a.exe
      // true" gives 4 parts and the path "C:\My Apps\a.exe".
      string[] parts = command.Split(new char[] { ' ' });
      if (parts.Length < 3)
      {
        Controller.ShowError(InternalMessage.ValueConversionFailed);
        return;
      }

      string executablePath = string.Join(" ", parts, 1, parts.Length - 2);
      if (string.IsNullOrWhiteSpace(executablePath))
      {
        Controller.ShowError(InternalMessage.IncorrectExecutableFilePath);
        return;
      }

      // The file must exist, and the extension test is case-insensitive, so ".EXE" also passes.
      if (!File.Exists(executablePath) || Path.GetExtension(executablePath).ToLower() != ".exe")
      {
        Controller.ShowError(string.Format(InternalMessage.ExecutableFileNotFoundOrNoAccess, executablePath));
        return;
      }

      if (!bool.TryParse(parts[parts.Length - 1], out bool allowMultipleAppCopies))
      {
        Controller.ShowError(InternalMessage.ValueConversionFailed);
        return;
      }

      Controller.ChangeScreen(string.Empty, WindowState.WaitForExternalProcess);
      Controller.ComponentState = ControllerStates.UpdateView;
    }
  }
}
