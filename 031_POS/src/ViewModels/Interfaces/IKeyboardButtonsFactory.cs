/*
 * Creates one keyboard button set from its info and window.
 */
using POS.Models.Interfaces;

namespace POS.ViewModels.Interfaces
{
    public interface IKeyboardButtonsFactory
    {
        IKeyboardBtnsViewModel Create(IKeyboardBtnsControlInfo info, IWindowInfo window);
    }
}
