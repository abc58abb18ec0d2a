using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace POS.ViewModels.Interfaces.Kitchen;

/// <summary>
/// Строка списка просроченных заказов кухни.
/// </summary>
public interface IExpiredKitchenOrderViewModel
{
    int OrderNumber { get; set; }
    /// <summary>
    /// Dates and the total time are held as display strings, not as date or time values.
    /// </summary>
    string DateShown { get; set; }
    string DateBump { get; set; }
    string TimeTotal { get; set; }
    string ExternalNumber { get; set; }

    void Fill(ExpiredKitchenOrder info);
}
