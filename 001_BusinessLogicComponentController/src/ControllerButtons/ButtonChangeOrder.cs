/*
 * Returns an order in SubTotal state to editing by its status; other states only log a warning. A
 * New order with completed loyalty write-off first has the loyalty cancelled and is flagged to
 * return to sales afterwards. Otherwise it is sent straight back to sales. A Bill order gets a
 * cancel-bill command, and unexpected statuses are only logged.
 */
using System;

using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using ORD = Brarovo.Front.Api.TordeNo.Common;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Обработчик кнопки "Вернуться к редактированию заказа"
    /// </summary>
    public class ButtonChangeOrder : ButtonBase
    {
        public ButtonChangeOrder(BusinessLogicControllerComponent controller)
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
                        if (this.Controller.OrderNew.LoyaltyPointsStatus == LoyaltyPointsStatus.WriteOffCompleted)
                        {
                            // The preloader is shown before the loyalty-cancel command is set;
                            // ComponentState is not changed on this path.
                            this.Controller.ChangeToPreloaderBeforeCallModel(true);
                            // The flag makes the return to sales follow after the loyalty cancel
                            // instead of now.
                            this.Controller.NeedReturnToPrepareSalesAfterCancelLoyalty = true;
                            this.Controller.Function = this.Controller.OrderNew.InternalOrder.GetCancelApplyLoyaltyFunc();
                            // Returning skips PrepareSalesState, so only the loyalty-cancel
                            // command is pending.
                            return;
                        }

                        this.Controller.Function = this.Controller.OrderNew.PrepareSalesState();
                        this.Controller.ComponentState = ControllerStates.CallModel;
                        break;
                    case OrderStatusTypes.Bill:
                        // Same cancel-bill command as in order cancellation; the model is always
                        // called.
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
