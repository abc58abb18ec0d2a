/*
 * Builds the payment-wait modal from the message, sum, current value and change captured at
 * construction. Unlike the payment-cancel factory, both displayed amounts come from the caller
 * rather than being derived here.
 */
using System;
using System.Xml.Linq;
using NLog;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent.Factories
{
    internal class PaymentWindowFactory
    {
        private readonly XElement loadedScreens;
        private readonly string waitingMsg;
        private readonly ILogger log;
        private readonly string paymentSum;
        private readonly string currentValue;
        private readonly string changeValue;

        public PaymentWindowFactory(XElement loadedScreens, string waitingMsg, ILogger log, string paymentSum,
            string currentValue, string changeValue)
        {
            this.loadedScreens = loadedScreens;
            this.waitingMsg = waitingMsg;
            this.log = log;
            this.paymentSum = paymentSum;
            this.currentValue = currentValue;
            this.changeValue = changeValue;
        }

        public ModalWindow Create()
        {
            PaymentWaitWindow paymentWaitWindow = null;
            try
            {
                paymentWaitWindow = new PaymentWaitWindow(loadedScreens);
                paymentWaitWindow.Message = waitingMsg;
                // The sum gets two spaces on each side and a RUB suffix: "150,00" becomes "  Сумма
                // заказа: 150,00 RUB  ".
                paymentWaitWindow.PaymentSum = $"  Сумма заказа: {paymentSum} RUB  ";
                paymentWaitWindow.CurrentValue = currentValue;
                paymentWaitWindow.ChangeValue = changeValue;
            }
            catch (Exception ex)
            {
                // Failures are logged with the exception message, and Create returns null.
                log.Error(ex, "{@ErrorMessage}", ex.Message);
                paymentWaitWindow = null;
            }
            return paymentWaitWindow;
        }
    }
}
