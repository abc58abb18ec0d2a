/*
 * Passes the second space-separated token of the action to ProcessStopListSelect. The view update
 * state is set before the call, so it is already in place even if a missing token throws.
 */
using Entities.Enums;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonStopListSelected : ButtonBase
    {
        public ButtonStopListSelected(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            this.Controller.ComponentState = ControllerStates.UpdateView;
            var actionParts = this.Controller.ControllerUserAction.Split(' ');
            this.Controller.StopListService.ProcessStopListSelect(actionParts[1]);
        }
    }
}
