/*
 * Handles the write-off tender action by reading a payment id and a payment type from the
 * controller's space-separated user action. A nonzero id adds a tender to the new order, resets
 * the working timestamps and moves to a write-off wait screen showing the receipt total. A zero id
 * shows an error.
 */
using BusinessLogicComponent.Controller;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using System;
using Entities.Enums;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonAddWriteoffTender : ButtonBase
    {
        public ButtonAddWriteoffTender(BusinessLogicControllerComponent controller) : base(controller)
        {
        }

        public override void Action()
        {
            // The second token is parsed, so "X 5 Cash&Card" gives 5; a missing or non-numeric
            // token makes this line throw.
            int paymentId = int.Parse(this.Controller.ControllerUserAction.Split(' ')[1]);
            if (paymentId != 0)
            {
                this.Controller.ShowWriteOffScreen();
                this.Controller.Function = this.Controller.OrderNew.AddTender(paymentId);
                if (this.Controller.IsPosInWriteOffMode)
                {
                    this.Controller.Function = $"{this.Controller.Function} {this.Controller.ControllerUserAction.Split(' ')[2]}";
                }
                
                // Each '&' in the third token becomes a space, so "Cash&Card" is stored as "Cash
                // Card".
                this.Controller.WriteOffPaymentTypeSelected = this.Controller.ControllerUserAction.Split(' ')[2].Replace('&', ' ');
                this.Controller.WorkingTimestampService.ResetAll();
                // ReceiptTotal is divided by 100 before formatting, so 12345 is shown as the price
                // 123.45.
                this.Controller.ChangeScreen("WriteOffWait " + (((decimal)this.Controller.OrderNew.ReceiptTotal) / 100.0M).ToPriceText(false) + " Ожидание списания", Entities.Enums.WindowState.ExternalPaymentWait, true);
                this.Controller.ComponentState = ControllerStates.CallModelAfterViewUpdate;
            }
            else
            {
                this.Controller.ErrorMsg = InternalMessage.NonZeroAmountRequired;
                this.Controller.ShowError(this.Controller.ErrorMsg, true);
            }
        }
    }
}
