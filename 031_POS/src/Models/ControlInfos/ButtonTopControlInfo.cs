/*
 * Holds a top-bar button's caption, its background and foreground as strings, and its command,
 * with no grid placement.
 */
using POS.Models.Interfaces;

namespace POS.Models.ControlInfos
{
    /// <inheritdoc cref="IButtonTopControlInfo"/>
    public class ButtonTopControlInfo : IButtonTopControlInfo
    {
        public string Text { get; set; }
        public bool IsVisible { get; set; }
        public string Background { get; set; }
        public string Foreground { get; set; }
        public string Command { get; set; }

        /// <summary>
        /// Every string starts empty and IsVisible false, so a new instance shows nothing until a
        /// caller sets it visible.
        /// </summary>
        public ButtonTopControlInfo()
        {
            Text = string.Empty;

            Background = string.Empty;
            Foreground = string.Empty;

            IsVisible = false;
            Command = string.Empty;
        }
    }
}
