/*
 * Handles the advice button for an order in Sales state; other states log and show a
 * no-current-order error. When the advice service needs automatic advice, it sends a GetOrderTips
 * command with the order number and guid to the model. Otherwise the advice is shown directly
 * without a model call.
 */
using System;

using Entities.Enums;

using Brarovo.Front.Api.TordeNo.Common;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Обработчик кнопки "Хрумблинг!"
    /// </summary>
    public class ButtonAdvice : ButtonBase
    {
        public ButtonAdvice(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            if (this.Controller.OrderNew.State == OrderState.Sales)
            {
                if (this.Controller.AdviceService.IsAutoIdAdviceRequired())
                {
                    // The command has the form "GetOrderTips <OrderNum> <Guid>", separated by
                    // single spaces.
                    this.Controller.Function = string.Format(
                        "{0} {1} {2}",
                        "GetOrderTips",
                        this.Controller.OrderNew.InternalOrder.OrderNum,
                        this.Controller.OrderNew.InternalOrder.Guid);
                    this.Controller.ComponentState = ControllerStates.CallModel;

                    // Returning skips the local advice display, so each press uses only one path.
                    return;
                }

                this.Controller.AdviceService.ShowAdvice();
            }
            else
            {
                this.Controller.Log.Info("Order state is not Sales: {0}", this.Controller.OrderNew.State);
                this.Controller.ShowError(InternalMessage.NoCurrentOrderForButton, true);
            }
        }
    }
}
