/*
 * Holds a button's look and behaviour without a grid position. Unlike ButtonControlInfo, it keeps
 * its own spans and visibility instead of taking them from ControlInfoBase.
 */
using POS.Models.Interfaces;

namespace POS.Models.ControlInfos
{
    /// <inheritdoc cref="IButtonCoreControlInfo"/>
    public class ButtonCoreControlInfo : IButtonCoreControlInfo
    {
        public string[] Text { get; set; }
        public string TextSize { get; set; }
        public bool IsVisible { get; set; }
        public string Command { get; set; }
        public IImageInfo StyleNormal { get; set; }
        public IImageInfo StylePressed { get; set; }
        public bool IsStretched { get; set; }
        public int RowSpan { get; set; }
        public int ColumnSpan { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsImage { get; set; }
        public byte[] Image { get; set; }

        /// <summary>
        /// The parameterless form starts hidden, one cell wide and high, enabled and not in image
        /// mode; both styles stay null.
        /// </summary>
        public ButtonCoreControlInfo()
        {
            Text = new string[] { };
            TextSize = string.Empty;
            IsVisible = false;
            Command = string.Empty;
            RowSpan = 1;
            ColumnSpan = 1;
            IsEnabled = true;
            IsImage = false;
            Image = null;
        }

        /// <summary>
        /// Builds a visible image button from a name and icon path. The whole name becomes the
        /// command, and the caption drops the name's first three characters. A six-character name
        /// therefore yields a three-character caption, and a three-character name yields an empty
        /// one. A shorter name makes Substring throw, and so does a null one.
        /// </summary>
        public ButtonCoreControlInfo(string btnName, string icoPath)
        {
            Text = new string[] { btnName.Substring(3) };
            TextSize = string.Empty;
            IsVisible = true;
            Command = btnName;
            StyleNormal = new ImageInfo(icoPath);

            RowSpan = 1;
            ColumnSpan = 1;
            IsEnabled = true;

            // IsImage is true while Image stays null, so the picture data is the icon path held in
            // StyleNormal; StylePressed stays null.
            IsImage = true;
            Image = null;
        }
    }
}
