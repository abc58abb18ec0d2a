/*
 * Dispatches input from HID devices to a handler chosen by the current window. Products outside
 * delivery mode and outside the "ЕдаДляСотр" screen goes to ProcessHidProductsOrQrCode, and so
 * does print-cheque order selection. Manager approval goes to ProcessHidManagerApprove. Every
 * other window goes to ProcessHidWrongWindowError, which decides between showing an error and
 * ignoring the input.
 */
using Entities.Enums;
using NLog;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using System;

namespace ViewComponent.Input.ReturnsActionAndState
{
    /// <summary>
    /// Обработка ввода через HID-устройства.
    /// </summary>
    internal class ProcessHidInput
    {
        /// <summary>
        /// Обработка ввода через HID-устройства.
        /// </summary>
        public ActionAndState Process(
            string userAction,
            WindowState windowState,
            string screenName,
            bool IsDeliveryMode,
            ref string keyboardText,
            Action internalViewUpdate,
            Settings settings,
            ref string managerId,
            ref string managerCode,
            ILogger log)
        {
            // Products in delivery mode or on "ЕдаДляСотр" fails this test. It reaches the error
            // handler, which reports a QR error for the Products window.
            if (((windowState == WindowState.Products) && (screenName != "ЕдаДляСотр") && !IsDeliveryMode) 
                || (windowState == WindowState.PrintChequeOrderSelection))
            {
                return new ProcessHidProductsOrQrCode().Process(
                                    userAction,
                                    ref keyboardText,
                                    windowState,
                                    internalViewUpdate);
            }

            if (windowState == WindowState.ManagerApprove)
            {
                return new ProcessHidManagerApprove().Process(
                                    settings,
                                    userAction,
                                    ref managerId,
                                    ref managerCode,
                                    log);
            }
            return new ProcessHidWrongWindowError().Process(windowState, log, userAction);
        }
    }
}
