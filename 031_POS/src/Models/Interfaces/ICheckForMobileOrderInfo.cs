namespace POS.Models.Interfaces;

/// <summary>
/// Чек выбранного мобильного заказа.
/// </summary>
public interface ICheckForMobileOrderInfo
{
        string Number { get; set; }
        ICheckPositionInfo[] Positions { get; set; }
}
