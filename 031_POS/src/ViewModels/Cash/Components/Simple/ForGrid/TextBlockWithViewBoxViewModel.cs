using POS.Models.Interfaces;
using POS.ViewModels.Cash.Components.Base;
using POS.ViewModels.Interfaces;
using ReactiveUI;
using System.Collections.Generic;

namespace POS.ViewModels.Cash.Components.Simple.ForGrid;

/// <summary>
/// Текст, вписанный в ячейку: свой текст из InfosForControls, иначе информационный текст окна.
/// </summary>
public class TextBlockWithViewBoxViewModel : ControlViewModelBase, ITextBlockWithViewBoxViewModel
{
    private string text = string.Empty;
    private string textAligment = string.Empty;

    public TextBlockWithViewBoxViewModel(ITextBlockWithViewBoxControlInfo info, IWindowInfo window) : base(info)
    {
        Update(info, window);
    }

    public string Text { get => text; set => this.RaiseAndSetIfChanged(ref text, value); }

    public string TextAligment { get => textAligment; set => this.RaiseAndSetIfChanged(ref textAligment, value); }

    public override void Update(IControlInfo info, IWindowInfo window)
    {
        base.Update(info, window);
        // Info of another kind or a null window leaves the text and alignment as they were.
        if (info is ITextBlockWithViewBoxControlInfo textInfo && window != null)
        {
            // The alignment stays a raw string and is passed on unparsed, so no Center fallback
            // applies here.
            TextAligment = textInfo.TextAligment;
            // No entry for this element, or a null entry, falls back to the window's InfoText.
            Text = window.InfosForControls.TextForTextBlockWithViewBox.GetValueOrDefault(textInfo) ?? window.InfosForControls.InfoText;
        }
    }

    /// <summary>
    /// Only text-block-with-viewbox infos can match.
    /// </summary>
    public override bool Equals(IControlInfo other) => other is ITextBlockWithViewBoxControlInfo && base.Equals(other);
}
