/*
 * Control view-model for a button whose displayed content lives in a separate content view-model.
 */
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface IButtonViewModel : IControlViewModel, IViewModel, IVisibleViewModel, ICleanableViewModel, IActionViewModel
    {
        IButtonContentViewModel ContentViewModel { get; set; }
    }
}
