/*
 * Sends the entered badge id to the model behind the preloader, so badge 1234 gives
 * 'RegisterCashier 1234'. A missing or whitespace-only badge returns to the previous screen
 * instead.
 */
using System;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonRegisterCashier : ButtonBase
    {
        public ButtonRegisterCashier(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            if (!string.IsNullOrWhiteSpace(this.Controller.CashierBadgeId))
            {
                this.Controller.Function = "RegisterCashier " + this.Controller.CashierBadgeId;
                this.Controller.ChangeToPreloaderBeforeCallModel();
            }
            else
            {
                this.Controller.ShowPreviousScreen();
            }
        }
    }
}
