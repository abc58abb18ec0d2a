/*
 * Handles a cash tender in SubTotal state; in any other state the press is ignored. The amount
 * follows the "AddTender " prefix in minor units and is divided by 100 for display. It rejects a
 * positive amount on a zero-total order and a zero amount on an order with an unpaid balance. Then
 * it builds the tender command, copies it to BeforeAutoShiftDayFunction and shows a payment-wait
 * screen when the amount covers the balance.
 */
using System;

using Entities.Enums;

using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Обработчик кнопки "Принять оплату"
    /// </summary>
    public class ButtonAddTender : ButtonBase
    {
        public ButtonAddTender(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            if (this.Controller.OrderNew.State == OrderState.SubTotal)
            {
                const string prefixAddTender = "AddTender ";

                // int.Parse throws if the text after the prefix is not a plain integer; "AddTender
                // 50000" gives 50000, shown as 500.
                int amount = int.Parse(this.Controller.ControllerUserAction.Substring(prefixAddTender.Length));

                if (this.Controller.OrderNew.ReceiptTotal == 0 && amount > 0)
                {
                    this.Controller.ShowError(InternalMessage.ZeroPriceOrder, true);
                    return;
                }
                else if (amount == 0
                        && this.Controller.OrderNew.ReceiptTotal != 0
                        && this.Controller.OrderNew.CashPaid != this.Controller.OrderNew.ReceiptTotal)
                {
                    this.Controller.ShowError(InternalMessage.EnterPaymentAmount, true);
                    return;
                }

                this.Controller.Function = this.Controller.OrderNew.AddTender(amount);
                this.Controller.BeforeAutoShiftDayFunction = this.Controller.Function;
                this.Controller.ComponentState = ControllerStates.CallModel;

                // Change equals amount minus the unpaid balance. With total 1500, paid 500 and
                // amount 1000 the change is 0, so the wait screen shows; with amount 800 it is
                // -200 and the screen stays.
                if (amount - (this.Controller.OrderNew.ReceiptTotal - this.Controller.OrderNew.CashPaid) >= 0)
                {
                    this.Controller.ChangeScreen(
                        "PaymentWait "
                        + (this.Controller.OrderNew.ReceiptTotal / 100.0m).ToPriceText()
                        + " "
                        + (amount / 100.0m).ToPriceText()
                        + " "
                        + ((amount - (this.Controller.OrderNew.ReceiptTotal - this.Controller.OrderNew.CashPaid)) / 100.0m).ToPriceText()
                        + " "
                        + "Ожидание оплаты",
                        WindowState.PaymentWait,
                        true);
                    // Replaces the CallModel set above so the model runs only after the wait
                    // screen is drawn.
                    this.Controller.ComponentState = ControllerStates.CallModelAfterViewUpdate;
                }
            }
        }
    }
}
