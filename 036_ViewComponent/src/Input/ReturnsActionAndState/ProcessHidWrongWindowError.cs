/*
 * Decides what HID input does when ProcessHidInput has no handler for the current window. Windows
 * listed in the switch report a QR error through the controller, and all other windows drop the
 * input.
 */
using Entities.Enums;
using NLog;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent.Input.ReturnsActionAndState
{
    /// <summary>
    /// Переключает окно на окно ошибки, если текущее окно неверное.
    /// </summary>
    internal class ProcessHidWrongWindowError
    {
        public ActionAndState Process(WindowState windowState, ILogger log, string userAction)
        {
            var result = new ActionAndState();
            switch (windowState)
            {
                case WindowState.Products:
                case WindowState.DeliveryOrderNumber:
                // The delivery items screen is the products screen in delivery mode, listed above.
                case WindowState.SearchMobileOrder:
                case WindowState.QRCode:
                case WindowState.MobileOrder:
                    // The error id is sent with "QR" as its argument, for instance when Products
                    // is reached in delivery mode.
                    result.ControllerUserAction = $"{Id.Ошибка} QR";
                    result.ComponentState = States.SendUserActionToController;
                    break;
                default:
                    log.Debug("ViewComponent: user action {@UserAction} has been blocked. {@WindowState}",
                        userAction, windowState);
                    // Blocked input is only logged at debug level. The component goes back to
                    // waiting and does not contact the controller.
                    result.ComponentState = States.WaitForViewUpdateOrUserAction;
                    break;
            }

            return result;
        }
    }
}
