/*
 * Zone model that also exposes a check model.
 */
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface IZoneAViewModel : IZoneViewModel, IViewModel
    {
        ICheckViewModel Check { get; set; }
    }
}
