using POS.Models.Interfaces;
using POS.ViewModels.Cash.Components.Base;
using POS.ViewModels.Interfaces;
using ReactiveUI;
using System;
using System.Collections.Generic;
using Avalonia.Media;

namespace POS.ViewModels.Cash.Components.Simple.ForGrid;

/// <summary>
/// Текст в сетке: свой текст из InfosForControls (по этому элементу), иначе информационный текст
/// окна; вид (выравнивание, отступ, размер) — из элемента, цвет — InfoTextColor окна.
/// </summary>
public class TextBlockViewModel : ControlViewModelBase, ITextBlockViewModel
{
    private string text = string.Empty;
    private TextAlignment textAligment = TextAlignment.Center;
    private string margin = string.Empty;
    private double? fontSize;
    private string textForegroundColor = string.Empty;

    /// <summary>
    /// Initial values come through Update, the same path every later refresh takes.
    /// </summary>
    public TextBlockViewModel(ITextBlockControlInfo info, IWindowInfo window) : base(info)
    {
        Update(info, window);
    }

    public string Text { get => text; set => this.RaiseAndSetIfChanged(ref text, value); }
    public TextAlignment TextAligment { get => textAligment; set => this.RaiseAndSetIfChanged(ref textAligment, value); }
    public string Margin { get => margin; set => this.RaiseAndSetIfChanged(ref margin, value); }
    public double? FontSize { get => fontSize; set => this.RaiseAndSetIfChanged(ref fontSize, value); }
    public string TextForegroundColor { get => textForegroundColor; set => this.RaiseAndSetIfChanged(ref textForegroundColor, value); }

    public override void Update(IControlInfo info, IWindowInfo window)
    {
        base.Update(info, window);
        // Info of another kind or a null window leaves every value as it was.
        if (info is ITextBlockControlInfo textInfo && window != null)
        {
            // A null or unknown alignment name falls back to Center, the same as the field's
            // default.
            TextAligment = Enum.TryParse(textInfo.TextAligment, out TextAlignment alignment) ? alignment : TextAlignment.Center;
            Margin = textInfo.Margin;
            FontSize = textInfo.FontSize;
            TextForegroundColor = window.InfosForControls.InfoTextColor;
            // No entry for this element, or a null entry, falls back to the window's InfoText.
            Text = window.InfosForControls.TextForTextBlock.GetValueOrDefault(textInfo) ?? window.InfosForControls.InfoText;
        }
    }

    /// <summary>
    /// Only text-block infos can match; anything else is unequal before the base comparison runs.
    /// </summary>
    public override bool Equals(IControlInfo other) => other is ITextBlockControlInfo && base.Equals(other);
}
