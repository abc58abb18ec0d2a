using POS.Models.Interfaces;
using POS.ViewModels.Cash.Components.Base;
using POS.ViewModels.Interfaces;
using ReactiveUI;

namespace POS.ViewModels.Cash.Components.Simple.ForGrid;

/// <summary>
/// Документ отчёта: заголовок и текст.
/// </summary>
public class ReportDocViewModel : ControlViewModelBase, IReportDocViewModel
{
    private string name = string.Empty;
    private string text = string.Empty;

    public string Name { get => name; set => this.RaiseAndSetIfChanged(ref name, value); }
    public string Text { get => text; set => this.RaiseAndSetIfChanged(ref text, value); }

    public ReportDocViewModel(IReportDocControlInfo info, IWindowInfo window) : base(info)
    {
        Update(info, window);
    }

    public override void Update(IControlInfo info, IWindowInfo window)
    {
        base.Update(info, window);
        // Without report data the previous title and text stay.
        if (window?.Report != null)
        {
            Name = window.Report.Name;
            Text = window.Report.Text;
        }
    }

    /// <summary>
    /// Reused only for report document info placed in the same cell.
    /// </summary>
    public override bool Equals(IControlInfo other) => other is IReportDocControlInfo && base.Equals(other);
}
