/*
 * Holds an array of button controls for a keyboard.
 */
namespace POS.Models.Interfaces;

public interface IKeyboardBtnsControlInfo
{
    IButtonCoreControlInfo[] Buttons { get; set; }
}
