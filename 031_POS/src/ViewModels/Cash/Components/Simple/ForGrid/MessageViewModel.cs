/*
 * Shows the window's Message as text, set in the constructor and refreshed on each Update that has
 * a window. A null window keeps the previous text.
 */
using POS.Models.Interfaces;
using POS.ViewModels.Cash.Components.Base;
using POS.ViewModels.Interfaces;
using POS.ViewModels.Interfaces.Base;
using ReactiveUI;

namespace POS.ViewModels.Cash.Components.Simple.ForGrid;


public class MessageViewModel : ControlViewModelBase, IMessageViewModel
{
    public string Text
    {
        get => text;
        set => this.RaiseAndSetIfChanged(ref text, value);
    }
    private string text = string.Empty;

    public MessageViewModel(IMessageControlInfo info, IWindowInfo window)
       : base(info)
    {
        Text = window.Message;
    }

    public override void Update(IControlInfo info, IWindowInfo? window)
    {
        base.Update(info, window);
        if (window != null)
            Text = window.Message;
    }

    /// <summary>
    /// Matches only message control infos, then defers to the base comparison.
    /// </summary>
    public override bool Equals(IControlInfo other) =>
        other is IMessageControlInfo && base.Equals(other);
}
