/*
 * Describes how an image is drawn: text colour, colour, image path and display type, all held as
 * strings.
 */
using POS.Models.Interfaces;

namespace POS.Models.ControlInfos
{
    /// <inheritdoc cref="IImageInfo"/>
    public class ImageInfo : IImageInfo
    {
        public string TextColor { get; set; }
        public string Color { get; set; }
        public string Image { get; set; }
        public string DisplayType { get; set; }

        /// <summary>
        /// The parameterless form leaves every field an empty string.
        /// </summary>
        public ImageInfo()
        {
            TextColor = string.Empty;
            Color = string.Empty;
            Image = string.Empty;
            DisplayType = string.Empty;
        }

        /// <summary>
        /// The icon-path form fixes the colour names and the display type. ButtonCoreControlInfo
        /// uses this form for its image buttons.
        /// </summary>
        public ImageInfo(string icoPath)
        {
            Image = icoPath;
            TextColor = "White";
            Color = "Blue";
            DisplayType = "Normal";
        }
    }
}
