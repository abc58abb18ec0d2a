/*
 * Hands delivery order type selection to the controller's ProcessDeliveryOrderTypeSelection. The
 * button passes no arguments and reads nothing from the user action string itself.
 */
using System;
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonDeliveryOrderTypeSelection : ButtonBase
    {
        //-------------------------------------------------------------------
        public ButtonDeliveryOrderTypeSelection(BusinessLogicControllerComponent controller) : base(controller)
        {
        }
        //-------------------------------------------------------------------
        public override void Action()
        {
            Controller.ProcessDeliveryOrderTypeSelection();
        }
    }
}
