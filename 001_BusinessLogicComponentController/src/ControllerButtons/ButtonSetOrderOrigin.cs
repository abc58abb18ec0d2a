/*
 * Opens the order origin choice after three guards, checked in order. A terminal configured with a
 * cash register returns silently. A host with one section or none shows an error. A logged-in
 * cashier blocks the change with its own error.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    using Entities.Enums;
    using Brarovo.Front.Api.TordeNo.Common;

    public class ButtonSetOrderOrigin : ButtonBase
    {
        public ButtonSetOrderOrigin(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            if (this.Controller.CashTerminalData.IsConfigWithCashRegister)
            {
                return;
            }

            // With zero or one section there is nothing to choose between.
            if (this.Controller.CashTerminalData.HostRestaurantSections.Length <= 1)
            {
                this.Controller.ShowError(InternalMessage.SingleOrderOriginError);
                return;
            }

            if (this.Controller.CashTerminalData.IsCashierLogged)
            {
                this.Controller.ShowError(InternalMessage.CannotChangeOrderOriginDueToActiveCashier);
                return;
            }

            this.Controller.ChangeScreen(string.Empty, WindowState.ChooseOrderOrigin);
        }
    }
}
