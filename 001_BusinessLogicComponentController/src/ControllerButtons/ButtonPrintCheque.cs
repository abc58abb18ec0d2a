/*
 * Delegates cheque printing to the controller's PrintCashMemoChequeAction, passing the whole user
 * action string; this class changes no state itself.
 */
using System;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonPrintCheque : ButtonBase
    {
        public ButtonPrintCheque(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            this.Controller.PrintCashMemoChequeAction(this.Controller.ControllerUserAction);
        }
    }
}
