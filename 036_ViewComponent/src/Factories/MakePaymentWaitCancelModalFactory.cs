/*
 * Splits a space-separated screen name into a payment sum and a waiting message, returns both
 * through ref parameters, and builds the cancellable payment-wait modal from them.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using NLog;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent.Factories
{
    internal class MakePaymentWaitCancelModalFactory
    {
        public ModalWindow Create(XElement loadedScreens, ref string waitingMsg, ref string paymentSum, ILogger log, string screenName)
        {
            // The first token is dropped, the second is the sum and the rest form the message:
            // "pay 150,00 Please wait" gives sum "150,00" and message "Please wait". With fewer
            // than two tokens, info[1] throws here, before the try below.
            var info = screenName.Split(' ');
            paymentSum = info[1];
            waitingMsg = string.Join(" ", info.Skip(2));
            return PaymentCancelWindow(loadedScreens, waitingMsg, paymentSum, log);
        }

        private ModalWindow PaymentCancelWindow(XElement loadedScreens, string waitingMsg, string paymentSum, ILogger log)
        {
            PaymentWaitCancelWindow window = null;
            try
            {
                window = new PaymentWaitCancelWindow(loadedScreens);
                window.Message = waitingMsg;
                window.PaymentSum = $"  Сумма заказа: {paymentSum} RUB  ";
                window.CurrentValue = paymentSum;
                // The change starts at "0,00" and the current value equals the sum.
                window.ChangeValue = "0,00";
            }
            catch (Exception ex)
            {
                log.Error(ex, "{@ErrorMessage}", ex.Message);
                window = null;
            }
            return window;
        }
    }
}
