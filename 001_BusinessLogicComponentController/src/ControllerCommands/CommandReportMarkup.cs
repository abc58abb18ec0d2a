/*
 * Shows the markup of a requested report. After stepping back a screen, success stores the text in
 * ReportText and switches to the Report window with a redraw, while failure clears ReportText and
 * shows the model's error.
 */
using Entities.Enums;
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
    public class CommandReportMarkup : CommandBase
    {
        public CommandReportMarkup(BusinessLogicControllerComponent controller): base(controller) { }

        public override void CallResult(CommandResult commandResult)
        {
            Controller.ShowPreviousScreen(false);
            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                Controller.ReportText = commandResult.Value;
                // The window state is set directly, without ChangeScreen.
                Controller.WindowState = WindowState.Report;
                Controller.ComponentState = ControllerStates.UpdateView;
            }
            else
            {
                Controller.ReportText = string.Empty;
                Controller.ShowError(commandResult.ErrorMessage, false);
            }
        }
    }
}
