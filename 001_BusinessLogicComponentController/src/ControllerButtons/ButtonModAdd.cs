/*
 * Pressing 'Add' on the modifier screen only switches the additional screen to the add-modifier
 * panel and requests a view refresh; no order data changes and no model command is set.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Нажатие кнопки 'Добавить' на экране Модификатор
    /// </summary>
    public class ButtonModAdd : ButtonBase
    {
        #region Public and internal fields, properties, constructor
        #endregion

        #region Private and internal fields, properties, constructor

        public ButtonModAdd(BusinessLogicControllerComponent controller) : base(controller)
        {
        }
        #endregion

        #region Public and internal methods

        public override void Action()
        {
            Controller.AdditionalScreen = "ДопМодификатор";
            Controller.ComponentState = ControllerStates.UpdateView;
        }
        #endregion

        #region Private methods
        #endregion
    }
}
