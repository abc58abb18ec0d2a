/*
 * Control model carrying a document name and its text.
 */
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface IReportDocViewModel : IControlViewModel
    {
        public string Name { get; set; }

        public string Text { get; set; }

    }
}
