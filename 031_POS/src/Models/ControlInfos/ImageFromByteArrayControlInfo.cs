/*
 * Combines ControlInfoBase placement with button-like display fields: command, caption lines, text
 * size, image mode, normal and pressed styles, and enabled state.
 */
using POS.Models.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace POS.Models.ControlInfos
{
    public class ImageFromByteArrayControlInfo: ControlInfoBase , IImageFromByteArrayControlInfo
    {
        public string Command { get; set; }
        public bool IsVisible { get; set; }
        public bool IsStretched { get; set; }

        public string[] Text { get; set; }

        public string TextSize { get; set; }

        public bool IsImage { get; set; }

        public IImageInfo StyleNormal { get; set; }

        public IImageInfo StylePressed { get; set; }

        public bool IsEnabled { get; set; }
        /// <summary>
        /// The constructor sets only the base placement, and every property this class adds keeps
        /// its default. Text, the strings and the styles therefore start null, and IsEnabled starts
        /// false.
        /// </summary>
        public ImageFromByteArrayControlInfo(Button button, int row, int column) : base(button, row, column)
        {
        }
    }
}
