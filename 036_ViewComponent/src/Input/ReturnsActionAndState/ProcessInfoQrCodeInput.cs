/*
 * Handles actions on a screen made of a single QR code. It either reopens the screen or clears
 * promos, depending on how many promos are available.
 */
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using System.Collections.Generic;
using ViewComponent.Helpers;

namespace ViewComponent.Input.ReturnsActionAndState
{
    /// <summary>
    /// Обработка действий когда экран состоит из одного Qr-кода.
    /// </summary>
    internal class ProcessInfoQrCodeInput
    {
        public ActionAndState Process(
                        List<QrInfo> promos,
                        Settings settings,
                        string userAction)
        {
            ActionAndState result = new ActionAndState();
            // CountPromos evaluates the list together with the settings. A positive count sends a
            // Screen command that names userAction as the screen. Zero or less sends "ClearPromo
            // -1".
            if (new CountPromos().GetInt(promos, settings) > 0)
            {
                result.ControllerUserAction = $"Screen screenName:{userAction} 1 1 0";
                result.ComponentState = States.SendUserActionToController;
            }
            else
            {
                result.ControllerUserAction = "ClearPromo -1";
                result.ComponentState = States.SendUserActionToController;
            }

            return result;
        }
    }
}
