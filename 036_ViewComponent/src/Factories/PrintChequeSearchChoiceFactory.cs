/*
 * Shows the search-type popup for cheque reprinting by reusing ErrorWindow with the
 * printchequesearchchoicepopup screen and a fixed "Тип поиска" message. The class holds only the
 * loaded layout.
 */
using Brarovo.Front.Api.TordeNo.Common.Windows;
using System.Xml.Linq;

namespace ViewComponent.Factories
{
    internal class PrintChequeSearchChoiceFactory
    {
        private readonly XElement loadedScreens;

        public PrintChequeSearchChoiceFactory(XElement loadedScreens)
        {
            this.loadedScreens = loadedScreens;
        }

        public ModalWindow Create()
        {
            var window = new ErrorWindow(loadedScreens, ScreenSystemId.printchequesearchchoicepopup.ToString())
            {
                Message = "Тип поиска"
            };
            return window;
        }
    }
}
