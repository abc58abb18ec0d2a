/*
 * Builds the load-state modal from the stored message and text. Its buttons come from the "btn"
 * elements of the uiloadpopup screen in the loaded layout, and its list of progress steps starts
 * empty.
 */
using Brarovo.Front.Api.TordeNo.Common.Windows;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ViewComponent.Factories
{
    internal class LoadStateUIWindowFactory
    {
        private readonly XElement loadedScreens;
        private readonly string reportMsg;
        private readonly string reportText;

        public LoadStateUIWindowFactory(XElement screens, string reportMsg, string reportText)
        {
            loadedScreens = screens;
            this.reportMsg = reportMsg;
            this.reportText = reportText;
        }

        public ModalWindow Create()
        {
            var screenData = new LoadStateUiModalWindow();
            // If the layout has no uiloadpopup element, Element returns null and the Elements call
            // that follows throws.
            var buttons = GridHelper.CreateButtonsCollectionNames(loadedScreens
                .Element(ScreenSystemId.uiloadpopup.ToString())
                .Elements("btn").ToArray());
            screenData.Buttons.AddRange(buttons);
            screenData.Message = reportMsg;
            screenData.Text = reportText;
            screenData.Steps = new List<LoadProgressStep>();
            return screenData;
        }
    }
}
