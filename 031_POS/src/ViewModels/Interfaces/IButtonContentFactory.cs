/*
 * Builds a button content view-model from a core button info and its window.
 */
using POS.Models.Interfaces;

namespace POS.ViewModels.Interfaces
{
    public interface IButtonContentFactory
    {
        IButtonContentViewModel Create(IButtonCoreControlInfo info, IWindowInfo window);
    }
}
