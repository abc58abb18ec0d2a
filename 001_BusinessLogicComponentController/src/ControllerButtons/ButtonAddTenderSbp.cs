/*
 * Handles the Sbp tender in SubTotal state; other states are ignored and a zero-total order is
 * refused. The tender type follows the "AddTenderSbp " prefix and is passed to AddTenderSbp for
 * the command, which is copied to BeforeAutoShiftDayFunction. A payment-wait screen showing only
 * the total is drawn before the model runs.
 */
using System;

using Entities.Enums;

using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Обработчик кнопки "Старт СБП"
    /// </summary>
    public class ButtonAddTenderSbp : ButtonBase
    {
        public ButtonAddTenderSbp(BusinessLogicControllerComponent controller)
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

                const string prifixAddTender = "AddTenderSbp ";

                // int.Parse throws if the text after the prefix is not an integer.
                int paymentTenderType = int.Parse(this.Controller.ControllerUserAction.Substring(prifixAddTender.Length));

                this.Controller.Function = this.Controller.OrderNew.AddTenderSbp(paymentTenderType);
                this.Controller.BeforeAutoShiftDayFunction = this.Controller.Function;

                // Unlike the card tender, only the total is shown; ReceiptTotal 2500 displays as
                // 25.
                this.Controller.ChangeScreen(
                      "PaymentWait "
                      + (this.Controller.OrderNew.ReceiptTotal / 100.0m).ToPriceText()
                      + " "
                      + "Ожидание ответа банка",
                      WindowState.PaymentWait,
                      true);
                this.Controller.ComponentState = ControllerStates.CallModelAfterViewUpdate;
                // Reset after the screen and command are set, as in the card tender.
                this.Controller.WorkingTimestampService.ResetAll();
            }
        }
    }
}
