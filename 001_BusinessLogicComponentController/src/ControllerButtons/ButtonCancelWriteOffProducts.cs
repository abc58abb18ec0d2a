/*
 * Leaves write-off mode: clears the selected payment type, switches to non-fiscal payment mode and
 * resets screens. It then deletes all items, or the whole order when that gives no command, and
 * always calls the model.
 */
using System;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonCancelWriteOffProducts : ButtonBase
    {
        public ButtonCancelWriteOffProducts(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            this.Controller.WriteOffPaymentTypeSelected = string.Empty;
            this.Controller.CashWorkingMode = Brarovo.Front.Api.TordeNo.Common.Enums.CashWorkingModes.NonFiscalPayment;
            this.Controller.ResetScreens();
            this.Controller.OrderNew.DeleteAllItems(out this.Controller.Function);
            // Deleting the order is the fallback only when item deletion returned no command, so
            // one command is sent.
            if (string.IsNullOrEmpty(this.Controller.Function))
            {
                this.Controller.Function = this.Controller.OrderNew.DeleteOrder(false);
            }
            this.Controller.ComponentState = ControllerStates.CallModel;
        }
    }
}
