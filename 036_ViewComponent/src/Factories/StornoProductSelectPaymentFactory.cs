/*
 * Builds a choice window that asks for the payment method, offering key "0" for cash and "1" for
 * bank card, with the layout taken from the loaded screens XML.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent.Factories
{
    internal class StornoProductSelectPaymentFactory
    {
        private readonly XElement loadedScreens;

        public StornoProductSelectPaymentFactory(XElement loadedScreens)
        {
            this.loadedScreens = loadedScreens;
        }

        public ModalWindow Create()
        {
            string message = "Выбор способа оплаты";
            // The keys identify the chosen option and the values are the button labels.
            var buttons = new Dictionary<string, string>
            {
                {"0","Наличные" },
                {"1","Банковская карта" },
            };
            return new ChoiceWindow(message, buttons, loadedScreens, false);
        }
    }
}
