/*
 * Main-buttons group that adds a ManualUpdate taking one window info.
 */
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface IMainBtnsViewModels : IMainBtnsBaseViewModels, IViewModel, IVisibleViewModel
    {
        void ManualUpdate(IWindowInfo window);
    }
}
