namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Нажатие кнопки 'Назад' на экране Модификаторов(если только он вызван из блюд с модификаторами в меню)
    /// </summary>
    public class ButtonModificatorsScreenClosed : ButtonBase
    {
        #region Public and internal fields, properties, constructor
        #endregion

        #region Private and internal fields, properties, constructor

        public ButtonModificatorsScreenClosed(BusinessLogicControllerComponent controller) : base(controller)
        {
        }
        #endregion

        #region Public and internal methods

        public override void Action()
        {
            Controller.ComponentState = ControllerStates.UpdateView;
            // Set before the call so the modifier request is handled here rather than passed to
            // the controller.
            Controller.OrderNew.IsModificatorScreenClosed = true; // признак того, что нажатие кнопки обрабатывается в блоке, а не уйдет в контроллер
            Controller.OrderNew.GetSauceOrModificators(out Controller.AdditionalScreen, out Controller.ChooseNames, out Controller.ModificatorsDto, out Controller.PromoDto, true, false);
        }
        #endregion
        #region Private methods
        #endregion
    }
}
