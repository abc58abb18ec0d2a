/*
 * View-model for one screen zone, updated through ManualUpdate with a window info.
 */
using POS.Models;
using POS.ViewModels.Interfaces.Base;

namespace POS.Models.Interfaces
{
    public interface IZoneViewModel : IViewModel
    {
        void ManualUpdate(IWindowInfo window);
    }
}
