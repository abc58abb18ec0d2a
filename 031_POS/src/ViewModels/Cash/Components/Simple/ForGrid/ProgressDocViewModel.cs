using POS.Models.Interfaces;
using POS.ViewModels.Cash.Components.Base;
using POS.ViewModels.Interfaces;
using ReactiveUI;
using System.Collections.Generic;
using System.Linq;

namespace POS.ViewModels.Cash.Components.Simple.ForGrid;

/// <summary>
/// Ход загрузки: заголовок, текст и шаги (null — шагов нет).
/// </summary>
public class ProgressDocViewModel : ControlViewModelBase, IProgressDocViewModel
{
    private string name = string.Empty;
    private string text = string.Empty;
    private List<LoadingStepViewModel> steps;

    public ProgressDocViewModel(IProgressDocControlInfo info, IWindowInfo window) : base(info)
    {
        Update(info, window);
    }

    public string Name { get => name; set => this.RaiseAndSetIfChanged(ref name, value); }
    public string Text { get => text; set => this.RaiseAndSetIfChanged(ref text, value); }
    public List<LoadingStepViewModel> Steps { get => steps; set => this.RaiseAndSetIfChanged(ref steps, value); }

    public override void Update(IControlInfo info, IWindowInfo window)
    {
        base.Update(info, window);
        // Without progress data the previous title, text and steps stay.
        if (window?.Progress != null)
        {
            Name = window.Progress.Name;
            Text = window.Progress.Text;
            // Null or empty steps give null rather than an empty list. Otherwise the steps are
            // rebuilt on every update.
            Steps = window.Progress.Steps?.Count > 0 ? window.Progress.Steps.Select(s => new LoadingStepViewModel(s)).ToList() : null;
        }
    }

    public override bool Equals(IControlInfo other) => other is IProgressDocControlInfo && base.Equals(other);
}
