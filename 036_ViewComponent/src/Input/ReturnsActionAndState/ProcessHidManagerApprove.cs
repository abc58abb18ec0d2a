/*
 * Authorises a manager from data read by a HID device, but only when the configured method is
 * CardKbMode.
 */
using NLog;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace ViewComponent.Input.ReturnsActionAndState
{
    /// <summary>
    /// Авторизация менеджера сканером QR-кода.
    /// </summary>
    internal class ProcessHidManagerApprove
    {
        public ActionAndState Process(
            Settings settings,
            string userAction,
            ref string managerId,
            ref string managerCode,
            ILogger log)
        {
            var result = new ActionAndState();
            if (settings.ManagerAuthorization.ManagerAuthorizationMethod
                == AuthorizationTypes.CardKbMode)
            {
                // Both values are parsed from the same raw action string. They are written back to
                // the caller's fields before the controller is told to run "ManagerApprove".
                managerId = ManagerCardDataParser.TryParsePersonalPinCode(userAction);
                managerCode = ManagerCardDataParser.TryParsePersonalUserCode(userAction);
                result.ControllerUserAction = "ManagerApprove";
                result.ComponentState = States.SendUserActionToController;
            }
            else
            {
                // Under any other method the input is ignored: a warning is logged and the result
                // carries no action.
                log.Warn("An event from the device is expected. Check your configuration.");
            }

            return result;
        }
    }
}
