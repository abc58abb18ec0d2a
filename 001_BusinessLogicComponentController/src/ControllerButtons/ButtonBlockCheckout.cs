/*
 * Opens the blocked-checkout window only when no order is active, meaning the order is New or
 * Finished. Otherwise it asks to finish the active order first.
 */
using System;

using Entities.Enums;

using Brarovo.Front.Api.TordeNo.Common;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Обработчик кнопки "Перейти к кассе"
    /// </summary>
    public class ButtonBlockCheckout : ButtonBase
    {
        public ButtonBlockCheckout(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            // Sales and SubTotal orders count as active and are refused.
            if (this.Controller.OrderNew.State == OrderState.New
                || this.Controller.OrderNew.State == OrderState.Finished)
            {
                this.Controller.WindowState = WindowState.BlockedCheckout;
                this.Controller.ComponentState = ControllerStates.UpdateView;
            }
            else
            {
                this.Controller.ShowError(InternalMessage.ActiveOrderExistsCompleteFirst, true);
            }
        }
    }
}
