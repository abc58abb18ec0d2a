/*
 * Switches the till into product refund mode when sales are allowed. The screens are reset, the
 * cash working mode becomes Refund and the order is flagged for product storno. Its receipt lines
 * are then rebuilt and a new-sales-state command is sent to the model. When sales are not allowed
 * an error is shown and nothing changes.
 */
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonRefundByProduct : ButtonBase
    {
        public ButtonRefundByProduct(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            if (!this.Controller.IsSalesAllowed())
            {
                this.Controller.ShowError(InternalMessage.ProductRefundNotPossible);
            }
            else
            {
                // The screens are reset even when the order state then keeps the mode from
                // switching.
                this.Controller.ResetScreens();
                // The switch happens only with no order open (none yet, or the last one paid); in any
                // other state nothing else happens.
                if (this.Controller.OrderNew.State == OrderState.Finished
                    || this.Controller.OrderNew.State == OrderState.New)
                {
                    this.Controller.CashWorkingMode = CashWorkingModes.Refund;
                    this.Controller.OrderNew.SetIsStornoProduct(true);
                    // The first argument is always false here, because the check above lets only
                    // Finished or New through, never Sales.
                    this.Controller.OrderNew.UpdateReceiptLines(
                        this.Controller.OrderNew.State == OrderState.Sales,
                        false,
                        null,
                        ref this.Controller.OrderNew.ComboSelected,
                        ref this.Controller.OrderNew.Selected);
                    // The flags false, true, true, false differ from the false, false, true, true
                    // used by ButtonOutsourceEat.
                    this.Controller.Function = this.Controller.SetSalesStateNewAndGetFunc(false, true, true, false);
                    this.Controller.GoSubTotalIfNoErrors = string.Empty;
                    this.Controller.ComponentState = ControllerStates.CallModel;
                }
            }
        }
    }
}
