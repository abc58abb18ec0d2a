using System;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Обработчик кнопки "Хрумблинг! Детские наборы"
    /// </summary>
    public class ButtonAdviceKidsCombo : ButtonBase
    {
        public ButtonAdviceKidsCombo(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        /// <summary>
        /// Shows the kids-combo advice text through the error dialog; the model is not called.
        /// </summary>
        public override void Action()
        {
            // В данной кнопке отсутствуют обращения к менеджеру процедур
            this.Controller.ShowError(this.Controller.Advices.KidsComboAdvice(), true);
        }
    }
}
