/*
 * Sets the stop-list filter to active items only, for the target named by the second word of the
 * user action, then requests a view refresh.
 */
using Entities.Enums;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Нажатие кнопки фильтра стоплиста в режиме все или активные
    /// </summary>
    public class ButtonOnlyActive : ButtonBase
    {
        #region Public and internal fields, properties, constructor
        #endregion

        #region Private and internal fields, properties, constructor
        public ButtonOnlyActive(BusinessLogicControllerComponent controller) : base(controller)
        {
        }
        #endregion

        #region Public and internal methods

        public override void Action()
        {
            // The action must have at least two space-separated words; with only one, the index
            // below throws IndexOutOfRangeException.
            var parsedParameters = Controller.ControllerUserAction.Split(' ');

            Controller.StopListService.SetStopListFilter(StopListFilterTypes.Active, parsedParameters[1]);
            Controller.ComponentState = ControllerStates.UpdateView;
        }
        #endregion

        #region Private methods
        #endregion
    }
}
