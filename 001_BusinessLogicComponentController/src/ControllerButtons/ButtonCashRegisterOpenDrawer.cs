/*
 * Records the current time as the last screen change and sends the open-drawer command to the
 * model.
 */
using System;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Обработчик кнопки "Внесение в кассу"
    /// </summary>
    public class ButtonCashRegisterOpenDrawer : ButtonBase
    {
        public ButtonCashRegisterOpenDrawer(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            this.Controller.LastScreenChangeTime = DateTime.Now;
            // The command is sent with a trailing space and no argument.
            this.Controller.Function = "CashRegisterOpenDrawer ";
            this.Controller.ComponentState = ControllerStates.CallModel;
        }
}
}
