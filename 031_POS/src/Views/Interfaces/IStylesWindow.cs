/*
 * Font size settings for a window: several integer text sizes, plus the window's own FontSize as a
 * double.
 */
namespace POS.Views.Interfaces
{
    public interface IStylesWindow
    {
        int textSize { get; set; }

        int textSizeSmall { get; set; }

        int textSizeVerySmall { get; set; }

        int FontSizeForPosition { get; set; }

        int FontSizeForHead { get; set; }

        int buttonsFontSize { get; set; }

        /// <summary>Размер шрифта окна (Window.FontSize).</summary>
        double FontSize { get; set; }
    }
}
