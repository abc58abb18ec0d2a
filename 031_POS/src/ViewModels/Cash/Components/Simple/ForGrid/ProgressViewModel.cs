using POS.Models.Interfaces;
using POS.ViewModels.Cash.Components.Base;
using POS.ViewModels.Interfaces;
using ReactiveUI;

namespace POS.ViewModels.Cash.Components.Simple.ForGrid;

/// <summary>
/// Дата и активность хода выполнения.
/// </summary>
public class ProgressViewModel : ControlViewModelBase, IProgressViewModel
{
    private bool isActive;
    private string reportDate = string.Empty;

    public bool IsActive { get => isActive; set => this.RaiseAndSetIfChanged(ref isActive, value); }
    public string ReportDate { get => reportDate; set => this.RaiseAndSetIfChanged(ref reportDate, value); }

    public ProgressViewModel(IProgressControlInfo info, IWindowInfo window) : base(info)
    {
        Update(info, window);
    }

    public override void Update(IControlInfo info, IWindowInfo window)
    {
        base.Update(info, window);
        // Reads the same progress data as ProgressDocViewModel. When it is missing, the previous
        // values stay.
        if (window?.Progress != null)
        {
            IsActive = window.Progress.IsActive;
            ReportDate = window.Progress.ReportDate;
        }
    }

    /// <summary>
    /// Reused only for progress info placed in the same cell.
    /// </summary>
    public override bool Equals(IControlInfo other) => other is IProgressControlInfo && base.Equals(other);
}
