/*
 * Holds an array of keyboard buttons that is null until assigned.
 */
using POS.Models.Interfaces;

namespace POS.Models.ControlInfos
{
    public class KeyboardBtnsControlInfo : IKeyboardBtnsControlInfo
    {
        public IButtonCoreControlInfo[] Buttons { get; set; }
    }
}
