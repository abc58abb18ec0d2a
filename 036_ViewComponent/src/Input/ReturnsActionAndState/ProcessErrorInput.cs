/*
 * Handles the OK button of the error window. In delivery mode, a manager-authorisation error is
 * handled locally by returning to the manager approval window. Every other case forwards the
 * action to the controller.
 */
using Entities.DirtyModels;
using Entities.Enums;
using System;

namespace ViewComponent.Input.ReturnsActionAndState
{
    /// <summary>
    /// Логика работы кнопки «Ок» окна ошибки.
    /// </summary>
    internal class ProcessErrorInput
    {
        public ActionAndState Process(
            string modalUserAction,
            bool IsDeliveryMode,
            DeliveryInfo deliveryInfo,
            Action<WindowState> setWindowState,
            Action internalViewUpdate)
        {
            var result = new ActionAndState();
            if (IsDeliveryMode && deliveryInfo.IsManagerAuthError)
            {
                // The flag is cleared first, so the next OK takes the normal path unless the flag
                // is set again. The returned result carries no action, so only the window switch
                // and the view refresh happen.
                deliveryInfo.IsManagerAuthError = false;
                setWindowState.Invoke(WindowState.ManagerApprove);
                internalViewUpdate.Invoke();
            }
            else
            {
                result.ControllerUserAction = modalUserAction;
                result.ComponentState = States.SendUserActionToController;
            }

            return result;
        }
    }
}
