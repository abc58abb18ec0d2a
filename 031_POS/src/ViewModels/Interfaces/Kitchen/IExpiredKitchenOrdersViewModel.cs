using POS.Models.Interfaces;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces.Kitchen;

/// <summary>
/// Список просроченных заказов кухни в сетке.
/// </summary>
public interface IExpiredKitchenOrdersViewModel : IControlViewModel
{
    IExpiredKitchenOrderViewModel[] KitchenOrderViewModels { get; set; }

    void Fill(IWindowInfo window);
}
