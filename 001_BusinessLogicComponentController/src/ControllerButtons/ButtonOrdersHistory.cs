/*
 * Queues the fixed OrdersHistory model command, with a trailing space and no arguments, and
 * switches the controller state to CallModel.
 */
using Entities.Enums;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonOrdersHistory : ButtonBase
    {
        public ButtonOrdersHistory(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            this.Controller.Function = "OrdersHistory ";
            this.Controller.ComponentState = ControllerStates.CallModel;
        }
    }
}
