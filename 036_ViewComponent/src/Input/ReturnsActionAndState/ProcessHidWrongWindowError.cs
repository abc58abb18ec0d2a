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
                // In these windows a scan produces the QR error transition. In any other window it
                // is silently blocked and only logged at debug level.
                case WindowState.None:
                case WindowState.DeliveryNumberEntry:
                case WindowState.DeliveryItems:
                case WindowState.SearchMobileOrder:
                case WindowState.EnterQRCode:
                case WindowState.ShowMobileOrder:
                    result.ControllerUserAction = $"{Id.ErrorTransitionToNetWindow} QR";
                    result.ComponentState = States.SendUserActionToController;
                    break;
                default:
                    log.Debug("ViewComponent: user action {@UserAction} has been blocked. {@WindowState}",
                        userAction, windowState);
                    result.ComponentState = States.WaitForViewUpdateOrUserAction;
                    break;
            }

            return result;
        }
    }
}
