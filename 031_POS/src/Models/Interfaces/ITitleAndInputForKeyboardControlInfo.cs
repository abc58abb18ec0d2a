/*
 * Control info carrying an array of top-button descriptions for the title-and-input keyboard
 * control.
 */
using POS.Models;

namespace POS.Models.Interfaces
{
    public interface ITitleAndInputForKeyboardControlInfo : IControlInfo, IInfo
    {
        IButtonTopControlInfo[] BtnsInfo { get; set; }
    }
}
