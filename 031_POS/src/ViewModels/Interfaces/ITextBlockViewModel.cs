using Avalonia.Media;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    /// <summary>
    /// Текст в сетке: текст, выравнивание, отступ ("10" или "15,0,0,0"), размер (null — по
    /// умолчанию) и цвет (пусто — чёрный).
    /// </summary>
    public interface ITextBlockViewModel : IControlViewModel
    {
        string Text { get; set; }
        TextAlignment TextAligment { get; set; }
        string Margin { get; set; }
        double? FontSize { get; set; }
        string TextForegroundColor { get; set; }
    }
}
