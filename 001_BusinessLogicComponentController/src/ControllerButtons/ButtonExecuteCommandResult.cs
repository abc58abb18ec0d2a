/*
 * Reacts to the result of an external program launch, read from the second token of the user
 * action.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Результат запуска внешней программы
    /// </summary>
    public class ButtonExecuteCommandResult : ButtonBase
    {
        //---------------------------------------------------------------------------
        public ButtonExecuteCommandResult(BusinessLogicControllerComponent controller) : base(controller) { }
        //---------------------------------------------------------------------------
        public override void Action()
        {
            // bool.TryParse ignores case, so "True" and "true" both succeed. Any text that fails
            // to parse leaves result false and is treated as a failed launch.
            bool.TryParse(Controller.ControllerUserAction.Split(' ')[1], out bool result);
            if (result)
            {
                Controller.ShowPreviousScreen(false);
            }
            else
            {
                // Unlike most error calls in these buttons, the second argument here is false.
                Controller.ShowError(Brarovo.Front.Api.TordeNo.Common.InternalMessage.ProcessLaunchFailed, false);
            }
        }
        //---------------------------------------------------------------------------
    }
}
