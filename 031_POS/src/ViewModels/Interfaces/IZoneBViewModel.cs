/*
 * Zone model grouping an order history model, an additional buttons model and a Base64 image
 * model.
 */
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface IZoneBViewModel : IZoneViewModel, IViewModel
    {
        IHistoryOrdersViewModel HistoryOrders { get; set; }

        IAdditionalBtnsViewModel AdditionalBtns { get; set; }

        IImageBase64ViewModel ImageBase64 { get; set; }
    }
}
