namespace POS.Models.Interfaces;

/// <summary>
/// Кнопка-вкладка (цвета фона и текста задаются строкой).
/// </summary>
public interface IButtonTopControlInfo
{
        string Text { get; set; }
        bool IsVisible { get; set; }
        string Background { get; set; }
        string Foreground { get; set; }
        string Command { get; set; }
}
