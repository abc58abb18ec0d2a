/*
 * Handles cancel on a read-only screen by stamping the last screen change time with the local
 * current time and asking for a view refresh, without leaving the screen.
 */
using System;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    //Обработка кнопки Отменить при открытой ЛП в режиме чтения
    public class ButtonHistoryLP : ButtonBase
    {
        //---------------------------------------------------------------------------
        public ButtonHistoryLP(BusinessLogicControllerComponent controller) : base(controller) { }
        //---------------------------------------------------------------------------
        public override void Action()
        {
            Controller.LastScreenChangeTime = DateTime.Now;
            Controller.ComponentState = ControllerStates.UpdateView;
        }
        //---------------------------------------------------------------------------
    }

}
