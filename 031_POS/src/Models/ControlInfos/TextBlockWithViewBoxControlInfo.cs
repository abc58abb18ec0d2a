/*
 * Layout data for a text block in a view box, tied to a button's grid row and column, carrying
 * only text alignment.
 */
using POS.Models.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace POS.Models.ControlInfos
{
    public class TextBlockWithViewBoxControlInfo : ControlInfoBase, ITextBlockWithViewBoxControlInfo
    {
        public string TextAligment { get; set; }

        public TextBlockWithViewBoxControlInfo(Button button, int row, int column) : base(button, row, column)
        {
        }
    }
}
