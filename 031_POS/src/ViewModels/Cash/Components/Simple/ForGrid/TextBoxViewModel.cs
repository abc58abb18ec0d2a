using POS.Models.Interfaces;
using POS.ViewModels.Cash.Components.Base;
using POS.ViewModels.Interfaces;
using ReactiveUI;

namespace POS.ViewModels.Cash.Components.Simple.ForGrid;

/// <summary>
/// Поле ввода: показывает введённый текст окна.
/// </summary>
public class TextBoxViewModel : ControlViewModelBase, ITextBoxViewModel
{
    private string text = string.Empty;

    public TextBoxViewModel(ITextBoxControlInfo info, IWindowInfo window) : base(info)
    {
        Update(info, window);
    }

    public string Text
    {
        get => text;
        set => this.RaiseAndSetIfChanged(ref text, value);
    }

    /// <summary>
    /// The info is not read for content. The text always mirrors the window's current InputText.
    /// </summary>
    public override void Update(IControlInfo info, IWindowInfo window)
    {
        base.Update(info, window);
        // With a null window the previous text is kept.
        if (window != null)
            Text = window.InputText;
    }

    public override bool Equals(IControlInfo other) => other is ITextBoxControlInfo && base.Equals(other);
}
