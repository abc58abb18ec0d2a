/*
 * Layout data for a text block tied to a button's grid row and column, adding margin, text
 * alignment and an optional font size.
 */
using POS.Models.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace POS.Models.ControlInfos
{
    public class TextBlockControlInfo : ControlInfoBase, ITextBlockControlInfo
    {
        public string Margin { get; set; } = string.Empty;
        public string TextAligment { get; set; }
        public double? FontSize { get; set; }

        public TextBlockControlInfo(Button button, int row, int column) : base(button, row, column)
        {
        }
    }
}
