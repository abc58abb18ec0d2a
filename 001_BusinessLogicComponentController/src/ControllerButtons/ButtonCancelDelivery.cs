/*
 * Hands the press to the controller's delivery-cancel processing.
 */
using System;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Обработчик кнопки "Отменить доставку"
    /// </summary>
    public class ButtonCancelDelivery : ButtonBase
    {
        public ButtonCancelDelivery(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            this.Controller.ProcessDeliveryCancelButton();
        }
    }
}
