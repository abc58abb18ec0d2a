using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace POS.Models.Interfaces;

/// <summary>
/// Просроченные заказы кухни.
/// </summary>
public interface IExpiredKitchenOrdersInfo
{
        ExpiredKitchenOrder[] KitchenOrders { get; set; }
}
