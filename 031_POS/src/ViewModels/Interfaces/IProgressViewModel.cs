/*
 * Control model with an active flag and a report date string.
 */
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface IProgressViewModel : IControlViewModel
    {
        bool IsActive { get; set; }
        string ReportDate { get; set; }
    }
}
