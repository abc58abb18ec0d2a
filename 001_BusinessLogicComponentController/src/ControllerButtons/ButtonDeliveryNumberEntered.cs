/*
 * Hands the entered delivery number to the controller's ProcessDeliveryNumber. The button reads
 * nothing from the user action and sets no state itself.
 */
using System;
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonDeliveryNumberEntered : ButtonBase
    {
        //-------------------------------------------------------------------
        public ButtonDeliveryNumberEntered(BusinessLogicControllerComponent controller) : base(controller)
        {
        }
        //-------------------------------------------------------------------
        public override void Action()
        {
            Controller.ProcessDeliveryNumber();
        }
    }
}
