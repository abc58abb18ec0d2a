/*
 * Control view-model for a byte-array image, which keeps its content in a separate view-model.
 */
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface IImageFromByteArrayViewModel : IControlViewModel, IViewModel, IVisibleViewModel, ICleanableViewModel
    {
        IImageFromByteArrayContentViewModel ContentViewModel { get; set; }
    }
}
