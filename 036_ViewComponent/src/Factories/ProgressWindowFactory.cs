/*
 * Builds a progress modal laid out as a 4-row by 3-column grid. Its buttons come from the "btn"
 * elements of the progress screen, its message is empty and its body is the stored error text.
 */
using Brarovo.Front.Api.TordeNo.Common.Windows;
using System.Linq;
using System.Xml.Linq;

namespace ViewComponent.Factories
{
    internal class ProgressWindowFactory
    {
        private readonly XElement loadedScreens;
        private readonly string errorMsg;

        public ProgressWindowFactory(XElement loadedScreens, string errorMsg)
        {
            this.loadedScreens = loadedScreens;
            this.errorMsg = errorMsg;
        }

        public ModalWindow Create()
        {
            var window = new ProgressWindow();
            window.Rows = 4;
            window.Columns = 3;
            // Throws if the layout has no progress element, since Element then returns null.
            var btns = GridHelper.CreateButtonsCollectionNames(
                loadedScreens.Element(ScreenSystemId.progress.ToString()).Elements("btn").ToArray());
            window.Buttons.AddRange(btns);
            window.Message = string.Empty;
            window.Text = errorMsg;
            return window;
        }
    }
}
