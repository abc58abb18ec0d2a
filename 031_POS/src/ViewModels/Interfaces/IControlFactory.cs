/*
 * Turns a control info and its window into a generic control view-model.
 */
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface IControlFactory
    {
        IControlViewModel Create(IControlInfo info, IWindowInfo window);
    }
}
