/*
 * Describes a keyboard control as a set of buttons plus the current language and caps-lock mode,
 * and each of those two modes is a small enum of its own.
 */
using POS.Models;

namespace POS.Models.Interfaces
{
    public interface IKeyboardControlInfo : IControlInfo, IInfo
    {
        Interfaces.IKeyboardBtnsControlInfo BtnsInfo { get; set; }

        KeyboardLanguage Language { get; set; }

        KeyboardCapsLock CapsLock { get; set; }
    }

    public enum KeyboardLanguage
    {
        En,
        Ru
    }

    public enum KeyboardCapsLock
    {
        Lower,
        Upper,
        Capital
    }
}
