/*
 * Delegates to the controller's ProcessDriveThruOrders with the whole user action string; this
 * class neither parses the action nor changes state itself.
 */
using System;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonProcessDriveThruOrders : ButtonBase
    {
        public ButtonProcessDriveThruOrders(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            this.Controller.ProcessDriveThruOrders(this.Controller.ControllerUserAction);
        }
    }
}
