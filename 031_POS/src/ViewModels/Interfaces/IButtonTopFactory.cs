/*
 * Creates a top button view-model from a top button info and its window.
 */
using POS.Models.Interfaces;

namespace POS.ViewModels.Interfaces
{
    public interface IButtonTopFactory
    {
        IButtonTopViewModel Create(IButtonTopControlInfo info, IWindowInfo window);
    }
}
