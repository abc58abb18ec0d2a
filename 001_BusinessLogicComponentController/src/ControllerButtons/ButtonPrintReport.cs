/*
 * Forwards the raw user action as the model function command and sets the CallModel state; the
 * action text is neither parsed nor checked here.
 */
using Entities.Enums;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonPrintReport : ButtonBase
    {
        public ButtonPrintReport(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            this.Controller.Function = this.Controller.ControllerUserAction;
            this.Controller.ComponentState = ControllerStates.CallModel;
        }
    }
}
