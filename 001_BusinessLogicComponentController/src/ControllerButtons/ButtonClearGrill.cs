/*
 * Requests grill clearing with the default grill modifier type for an order in Sales state; other
 * states only log.
 */
using System;

using Entities.Enums;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Обработчик кнопки "Очистить грил"
    /// </summary>
    public class ButtonClearGrill : ButtonBase
    {
        public ButtonClearGrill(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            if (this.Controller.OrderNew.State == OrderState.Sales)
            {
                // The enum is cast to int because ClearGrill takes the type as a number. Only
                // Function is set here, not ComponentState.
                this.Controller.Function = this.Controller.OrderNew.ClearGrill((int)Brarovo.Front.Api.TordeNo.Common.Enums.GrilModificatorTypes.Default);
            }
            else
            {
                this.Controller.Log.Info("Заказ не в состоянии продажи: {@OrderState}", this.Controller.OrderNew.State);
            }
        }
    }
}
