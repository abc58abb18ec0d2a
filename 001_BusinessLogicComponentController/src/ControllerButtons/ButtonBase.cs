using System;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Базовая реализация паттерна Стратегия для обработки событий, связанных с кнопками
    /// </summary> 
    public class ButtonBase : IActionHandler
    {
        /// <summary>
        /// Shared controller whose state each handler reads and sets; the handler itself keeps no
        /// state of its own.
        /// </summary>
        protected BusinessLogicControllerComponent Controller;

        public ButtonBase(BusinessLogicControllerComponent controller)
        {
            this.Controller = controller;
        }
		
        /// <summary>
        /// Обработка нажатия определнного буттона
        /// </summary> 
        public virtual void Action() { }
    }
}
