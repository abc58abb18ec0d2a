/*
 * Chooses the manager-approval modal from the configured authorization method. Login-based
 * approval reuses AuthWindow with a prompt that depends on the current auth step, and any other
 * method shows a card-swipe popup.
 */
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using System.Xml.Linq;
using ViewComponent.View;

namespace ViewComponent.Factories
{
    internal class ManagerApproveModalFactory
    {
        public ModalWindow Create(XElement loadedScreens, Settings settings, string authState, string pinCodeMsg, string authField, AuthWindow authWindow)
        {
            ModalWindow objwindow = null;
            if (settings.ManagerAuthorization.ManagerAuthorizationMethod == AuthorizationTypes.Login)
            {
                // Step "id" uses the supplied PIN prompt and "password" uses a fixed password
                // prompt; any other step leaves the result null.
                if (authState == "id")
                    objwindow = authWindow.GetWindow(pinCodeMsg, authField);
                else if (authState == "password")
                    objwindow = authWindow.GetWindow("Введите пароль менеджера", authField);
            }
            else
            {
                objwindow = CardAuthWindow(loadedScreens);
            }
            return objwindow;
        }


        private ModalWindow CardAuthWindow(XElement loadedScreens)
        {
            // The card popup is an ErrorWindow on the сardAuthPopUp screen that carries the
            // swipe-card message.
            return new ErrorWindow(loadedScreens, ScreenSystemId.сardAuthPopUp.ToString())
            {
                Message = InternalMessage.SwipeManagerCard
            };
        }
    }
}
