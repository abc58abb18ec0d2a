/*
 * Cancels an order in SubTotal state by its status; other states only log a warning. A New order
 * goes back a screen and deletes all items, calling the model only if the deletion produced a
 * command. A Bill order gets a cancel-bill command and always calls the model. Any other status is
 * logged and left as it is.
 */
using System;

using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using ORD = Brarovo.Front.Api.TordeNo.Common;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Обработчик кнопки "Отменить заказ"
    /// </summary>
    public class ButtonCancelOrder : ButtonBase
    {
        public ButtonCancelOrder(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            if (this.Controller.OrderNew.State == OrderState.SubTotal)
            {
                switch (this.Controller.OrderNew.InternalOrder.OrderStatus)
                {
                    case OrderStatusTypes.New:
                        // The screen change comes before the deletion, so the view goes back even
                        // when no command follows.
                        this.Controller.ShowPreviousScreen(false);

                        this.Controller.OrderNew.DeleteAllItems(out this.Controller.Function);
                        // An empty command means the deletion needs no model call, and
                        // ComponentState stays unchanged.
                        if (!String.IsNullOrEmpty(this.Controller.Function))
                        {
                            this.Controller.ComponentState = ControllerStates.CallModel;
                        }
                        break;
                    case OrderStatusTypes.Bill:
                        // Set even when the command is empty; the call to the model is not
                        // conditioned here.
                        this.Controller.Function = this.Controller.OrderNew.InternalOrder.TryCancelBillCommand();
                        this.Controller.ComponentState = ControllerStates.CallModel;
                        break;
                    default:
                        this.Controller.Log.Warn("Unexpexted order status: {0}", this.Controller.OrderNew.InternalOrder.OrderStatus);
                        break;
                }
            }
            else
            {
                this.Controller.Log.Warn("Order is not subtotal.");
            }
        }
    }
}
