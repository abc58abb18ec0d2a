using POS.Models.Interfaces;
using POS.ViewModels.Cash.Components.Base;
using POS.ViewModels.Interfaces;
using ReactiveUI;

namespace POS.ViewModels.Cash.Components.Simple.ForGrid;

/// <summary>
/// Дата и активность отчёта.
/// </summary>
public class ReportViewModel : ControlViewModelBase, IReportViewModel
{
    private bool isActive;
    private string reportDate = string.Empty;

    public bool IsActive { get => isActive; set => this.RaiseAndSetIfChanged(ref isActive, value); }
    public string ReportDate { get => reportDate; set => this.RaiseAndSetIfChanged(ref reportDate, value); }

    public ReportViewModel(IReportControlInfo info, IWindowInfo window) : base(info)
    {
        Update(info, window);
    }

    public override void Update(IControlInfo info, IWindowInfo window)
    {
        base.Update(info, window);
        // Reads the same report data as ReportDocViewModel. When it is missing, the previous
        // values stay.
        if (window?.Report != null)
        {
            IsActive = window.Report.IsActive;
            ReportDate = window.Report.ReportDate;
        }
    }

    /// <summary>
    /// Reused only for report info placed in the same cell.
    /// </summary>
    public override bool Equals(IControlInfo other) => other is IReportControlInfo && base.Equals(other);
}
