using POS.Models.Interfaces;
using POS.ViewModels.Cash.Components.Base;
using POS.ViewModels.Interfaces;
using ReactiveUI;

namespace POS.ViewModels.Cash.Components.Simple.ForGrid;

/// <summary>
/// Подчёркнутый текст: сообщение окна.
/// </summary>
public class TextBlockUnderlineViewModel : ControlViewModelBase, ITextBlockUnderlineViewModel
{
    private string text = string.Empty;

    public TextBlockUnderlineViewModel(ITextBlockUnderlineControlInfo info, IWindowInfo window) : base(info)
    {
        Update(info, window);
    }

    public string Text
    {
        get => text;
        set => this.RaiseAndSetIfChanged(ref text, value);
    }

    public override void Update(IControlInfo info, IWindowInfo window)
    {
        base.Update(info, window);
        // The window message is copied as it is, including null. Without a window the old text
        // stays.
        if (window != null)
            Text = window.Message;
    }

    /// <summary>
    /// Reused only for underlined text info placed in the same cell.
    /// </summary>
    public override bool Equals(IControlInfo other) => other is ITextBlockUnderlineControlInfo && base.Equals(other);
}
