/*
 * Control model with an active flag and a report date kept as text.
 */
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface IReportViewModel : IControlViewModel
    {
        bool IsActive { get; set; }
        string ReportDate { get; set; }
    }
}
