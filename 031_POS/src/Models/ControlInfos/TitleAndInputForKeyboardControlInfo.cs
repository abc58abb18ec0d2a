/*
 * Layout data at a button's grid row and column for a keyboard title and input, carrying an array
 * of IButtonTopControlInfo entries.
 */
using POS.Models.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace POS.Models.ControlInfos
{
    public class TitleAndInputForKeyboardControlInfo : ControlInfoBase, ITitleAndInputForKeyboardControlInfo
    {
        public IButtonTopControlInfo[] BtnsInfo { get; set; }

        public TitleAndInputForKeyboardControlInfo(Button button, int row, int column) : base(button, row, column)
        {
        }
    }
}
