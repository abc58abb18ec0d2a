/*
 * Asks the stop list service for the command that adds products to the stop list, and does nothing
 * if that command is blank. When the service also returns a message, the error is shown first and
 * the model runs after the view update. Without a message the model runs at once.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonStop : ButtonBase
    {
        public ButtonStop(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            string message;
            string funcCommand = this.Controller.StopListService.ProcessAddToStopListButton(out message);
            if (!string.IsNullOrWhiteSpace(funcCommand))
            {
                this.Controller.Function = funcCommand;
                this.Controller.ComponentState = ControllerStates.CallModel;

                if (!string.IsNullOrWhiteSpace(message))
                {
                    this.Controller.ShowError(message);
                    // This overrides the CallModel set above, so the error is visible before the
                    // command runs.
                    this.Controller.ComponentState = ControllerStates.CallModelAfterViewUpdate;
                }
            }
        }
    }
}
