namespace POS.Models.Interfaces;

/// <summary>
/// Мобильный заказ в списке.
/// </summary>
public interface IMobileOrderInfo
{
        string Number { get; set; }
        string Title { get; set; }
        bool IsSelect { get; set; }
        string BackgroundColor { get; set; }
}
