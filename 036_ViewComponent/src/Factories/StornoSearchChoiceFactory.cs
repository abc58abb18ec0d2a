/*
 * Builds the search-type popup as an ErrorWindow from the loaded screens entry identified by
 * ScreenSystemId.stornosearchchoicepopup, with the message "Тип поиска".
 */
using System.Xml.Linq;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent.Factories
{
    internal class StornoSearchChoiceFactory
    {
        private readonly XElement loadedScreens;

        public StornoSearchChoiceFactory(XElement loadedScreens)
        {
            this.loadedScreens = loadedScreens;
        }

        public ModalWindow Create()
        {
            return new ErrorWindow(loadedScreens, ScreenSystemId.stornosearchchoicepopup.ToString())
            {
                Message = "Тип поиска"
            };
        }
    }
}
