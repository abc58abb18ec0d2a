/*
 * Builds a choice window that asks for the refund type, with key "0" for a refund with write-off
 * and "1" for one without, using the loaded screens XML.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent.Factories
{
    internal class StornoProductsSelectWriteoffFactory
    {
        private readonly XElement loadedScreens;

        public StornoProductsSelectWriteoffFactory(XElement loadedScreens)
        {
            this.loadedScreens = loadedScreens;
        }

        public ModalWindow Create()
        {
            var message = "Выберите тип возмещения";
            // The keys identify the chosen option and the values are the labels shown.
            var items = new Dictionary<string, string>
            {
                {"0", "Со списанием"},
                {"1", "Без списания"}
            };
            return new ChoiceWindow(message, items, loadedScreens, false);
        }
    }
}
