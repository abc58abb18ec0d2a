/*
 * Builds the always-on-top choice popup as an error-style modal window, using the layout from the
 * given screens element and a fixed three-line message.
 */
using System.Xml.Linq;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent.Factories
{
    internal class AlwaysOnTopChoiceFactory
    {
        private readonly XElement loadedScreens;

        public AlwaysOnTopChoiceFactory(XElement loadedScreens)
        {
            this.loadedScreens = loadedScreens;
        }

        public ModalWindow Create()
        {
            return new ErrorWindow(this.loadedScreens, ScreenSystemId.alwaysontopchoicepopup.ToString())
            {
                Message = "Режим отображения\nприложения\nповерх всех окон"
            };
        }
    }
}
