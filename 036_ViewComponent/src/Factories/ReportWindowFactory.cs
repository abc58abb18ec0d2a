/*
 * Builds the report modal window. It takes the btn children of the report screen in the loaded
 * screens XML, turns them into buttons through GridHelper, and sets the message and text given to
 * the constructor.
 */
using System.Linq;
using System.Xml.Linq;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using Button = Brarovo.Front.Api.TordeNo.Common.Windows.Button;

namespace ViewComponent.Factories
{
    public class ReportWindowFactory
    {
        private readonly XElement loadedScreens;
        private readonly string reportMsg;
        private readonly string reportText;

        public ReportWindowFactory(XElement loadedScreens, string reportMsg, string reportText)
        {
            this.loadedScreens = loadedScreens;
            this.reportMsg = reportMsg;
            this.reportText = reportText;
        }

        public ModalWindow Create()
        {
            var reportWindow = new ReportWindow();

            // Element returns null when the screens XML has no child named after
            // ScreenSystemId.report, and the Elements call that follows then throws.
            var buttons = GridHelper.CreateButtonsCollectionNames(
                loadedScreens.Element(ScreenSystemId.report.ToString())
                    .Elements("btn")
                    .ToArray(), null, null, null);

            reportWindow.Buttons.AddRange(buttons);
            reportWindow.Message = reportMsg;
            reportWindow.Text = reportText;
            return reportWindow;
        }
    }
}
