namespace POS.Models.Interfaces;

/// <summary>
/// Кнопка: текст, команда и вид в обычном и нажатом состоянии.
/// </summary>
public interface IButtonCoreControlInfo
{
        string[] Text { get; set; }
        string TextSize { get; set; }
        bool IsVisible { get; set; }
        string Command { get; set; }
        IImageInfo StyleNormal { get; set; }
        IImageInfo StylePressed { get; set; }
        bool IsStretched { get; set; }
        bool IsEnabled { get; set; }
        bool IsImage { get; set; }
}
