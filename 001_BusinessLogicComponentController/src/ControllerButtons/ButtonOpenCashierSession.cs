/*
 * Starts cashier registration when the controller allows login, by clearing the entered badge id
 * and opening the cashier-number entry screen; otherwise it shows that cashier registration is not
 * possible.
 */
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonOpenCashierSession : ButtonBase
    {
        public ButtonOpenCashierSession(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            if (this.Controller.IsLoginAllowed())
            {
                // Cleared so that ButtonRegisterCashier starts from an empty badge instead of one
                // entered earlier.
                this.Controller.CashierBadgeId = string.Empty;
                this.Controller.ChangeScreen(string.Empty, WindowState.GetCashierNumber);
            }
            else
            {
                this.Controller.ShowError(InternalMessage.CashierRegistrationNotPossible);
            }
        }
    }
}
