/*
 * Places a keyboard in the grid and adds its button set, language and caps-lock state. The
 * constructor sets only the base placement, so BtnsInfo starts null and both enums start at their
 * zero value.
 */
using POS.Models.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace POS.Models.ControlInfos
{
    public class KeyboardControlInfo : ControlInfoBase, IKeyboardControlInfo
    {
        public IKeyboardBtnsControlInfo BtnsInfo { get; set; }

        public KeyboardLanguage Language { get; set; }

        public KeyboardCapsLock CapsLock { get; set; }

        public KeyboardControlInfo( Button button, int row, int column ) : base( button, row, column )
        {
        }
    }
}
