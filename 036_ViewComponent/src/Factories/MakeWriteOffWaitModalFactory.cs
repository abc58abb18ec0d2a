/*
 * Parses the screen name the same way as the payment-cancel factory and builds the write-off wait
 * modal, returning the parsed sum and message to the caller through ref parameters.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using NLog;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent.Factories
{
    internal class MakeWriteOffWaitModalFactory
    {
        public ModalWindow Create(XElement loadedScreens, ILogger log, string screenName, ref string paymentSum, ref string waitingMsg)
        {
            // Token 1 is the sum, tokens from 2 on are rejoined with single spaces to form the
            // message, and token 0 is ignored.
            var info = screenName.Split(' ');
            paymentSum = info[1];
            waitingMsg = string.Join(" ", info.Skip(2));
            return WriteOffWindow(loadedScreens, waitingMsg, paymentSum, log);
        }

        private ModalWindow WriteOffWindow(XElement loadedScreens, string waitingMsg, string paymentSum, ILogger log)
        {
            WriteOffWaitWindow window = null;
            try
            {
                window = new WriteOffWaitWindow(loadedScreens);
                window.Message = waitingMsg;
                window.PaymentSum = $"  Сумма заказа: {paymentSum} RUB  ";
            }
            catch (Exception ex)
            {
                // Failures while building the window are logged and produce null.
                log.Error(ex, "{@ErrorMessage}", ex.Message);
                window = null;
            }
            return window;
        }
    }
}
