/*
 * Shows the window title as a page header, set in the constructor and replaced on every Update. A
 * null window on Update clears the header to an empty string rather than keeping the old title.
 */
using POS.Models.Interfaces;
using POS.ViewModels.Cash.Components.Base;
using POS.ViewModels.Interfaces;
using POS.ViewModels.Interfaces.Base;
using ReactiveUI;

namespace POS.ViewModels.Cash.Components.Simple.ForGrid;

public class HeaderPageViewModel : ControlViewModelBase, IHeaderPageViewModel
{
    /// <summary>
    /// HEader the Page
    /// </summary>
    public string Text
    {
        get => text;
        set => this.RaiseAndSetIfChanged(ref text, value);
    }

    private string text = string.Empty;

    public HeaderPageViewModel(IHeaderPageControlInfo info, IWindowInfo window)
       : base(info)
    {
        Text = window.Title;
    }

    public override void Update(IControlInfo info, IWindowInfo? window)
    {
        base.Update(info, window);
        Text = window?.Title ?? string.Empty;
    }

    /// <summary>
    /// Matches only header page control infos, then defers to the base comparison.
    /// </summary>
    public override bool Equals(IControlInfo other) =>
        other is IHeaderPageControlInfo && base.Equals(other);
}
