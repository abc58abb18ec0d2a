/*
 * Handles a card tender in SubTotal state; other states are ignored and a zero-total order is
 * refused. The tender type follows the "AddTenderCard " prefix. It builds the card tender command
 * and copies it to BeforeAutoShiftDayFunction. Then it shows a payment-wait screen with the total
 * as both due and paid and zero change, and has the model run after the view update.
 */
using System;

using Entities.Enums;

using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonAddTenderCard : ButtonBase
    {
        public ButtonAddTenderCard(BusinessLogicControllerComponent controller)
            : base(controller)
           { }

        public override void Action()
        {
            if (this.Controller.OrderNew.State == OrderState.SubTotal)
            {
                if (this.Controller.OrderNew.ReceiptTotal == 0)
                {
                    this.Controller.ShowError(InternalMessage.ZeroPriceOrder, true);
                    return;
                }

                const string prifixAddTender = "AddTenderCard ";

                // int.Parse throws if the text after the prefix is not an integer.
                int paymentTenderType = int.Parse(this.Controller.ControllerUserAction.Substring(prifixAddTender.Length));

                this.Controller.Function = this.Controller.OrderNew.AddTenderCard(paymentTenderType);
                this.Controller.BeforeAutoShiftDayFunction = this.Controller.Function;

                // ReceiptTotal is in minor units, so a total of 1500 shows as 15 in both fields.
                this.Controller.ChangeScreen(
                      "PaymentWait "
                      + (this.Controller.OrderNew.ReceiptTotal / 100.0m).ToPriceText()
                      + " "
                      + (this.Controller.OrderNew.ReceiptTotal / 100.0m).ToPriceText()
                      + " "
                      + decimal.Zero.ToPriceText()
                      + " "
                      + "Ожидание ответа банка",
                      WindowState.PaymentWait,
                      true);
                this.Controller.ComponentState = ControllerStates.CallModelAfterViewUpdate;
                // Timestamps are reset only after the command and screen change are set up.
                this.Controller.WorkingTimestampService.ResetAll();
            }
        }
    }
}
