/*
 * Pressing 'Remove' on the modifier screen only switches the additional screen to the
 * remove-modifier panel and requests a view refresh; no order data changes and no model command is
 * set.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Нажатие кнопки 'Удалить' на экране Модификатор
    /// </summary>
    public class ButtonModRemove : ButtonBase
    {
        #region Public and internal fields, properties, constructor
        #endregion

        #region Private and internal fields, properties, constructor

        public ButtonModRemove(BusinessLogicControllerComponent controller) : base(controller)
        {
        }
        #endregion

        #region Public and internal methods

        public override void Action()
        {
            Controller.AdditionalScreen = "БезМодификатор";
            Controller.ComponentState = ControllerStates.UpdateView;
        }
        #endregion
        #region Private methods
        #endregion
    }
}
