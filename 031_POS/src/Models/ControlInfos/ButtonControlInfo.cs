/*
 * Describes a button placed in the grid. ControlInfoBase supplies its position, spans and
 * visibility. This class adds caption lines, text size, command, normal and pressed image styles,
 * and flags for stretching, enabling and image mode.
 */
using POS.Models.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace POS.Models.ControlInfos
{
    /// <inheritdoc cref="IButtonControlInfo"/>
    public class ButtonControlInfo : ControlInfoBase, IButtonControlInfo
    {
        public string[] Text { get; set; }
        public string TextSize { get; set; }
        public string Command { get; set; }
        public IImageInfo StyleNormal { get; set; }
        public IImageInfo StylePressed { get; set; }
        public bool IsStretched { get; set; }
        public bool IsEnabled { get; set; }

        public bool IsImage { get; set; }
        public byte[] Image { get; set; }

        public ButtonControlInfo( Button button, int row, int column ) : base( button, row, column )
        {
            // The defaults give an enabled button whose caption array and strings are empty rather
            // than null. StyleNormal and StylePressed stay null until assigned.
            Text = new string[] { };
            TextSize = string.Empty;
            Command = string.Empty;
            IsEnabled = true;
            IsImage = false;
            Image = null;
        }
    }
}
