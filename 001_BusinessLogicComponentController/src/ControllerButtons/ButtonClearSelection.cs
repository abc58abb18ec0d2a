/*
 * Clears the stop-list selection held by the controller's StopListService and asks for a view
 * refresh so the cleared selection is redrawn. No command is stored for the model.
 */
using System;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Обработка кнопки очистки выбора.
    /// </summary>
    public class ButtonClearSelection : ButtonBase
    {
        //--------------------------------------------------------------------
        public ButtonClearSelection(BusinessLogicControllerComponent controller) : base(controller)
        {
        }
        //---------------------------------------------------------------------------
        public override void Action()
        {
            Controller.StopListService.ClearSelectedStopList();
            Controller.ComponentState = ControllerStates.UpdateView;
        }
        //---------------------------------------------------------------------------
    }
}
