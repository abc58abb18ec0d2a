/*
 * Holds what a mobile screen shows: a receipt, the orders, a selected index and a paging offset
 * that moves six orders at a time.
 */
using InterComponentContracts.Dto.Order;

namespace InterComponentContracts.Models;

public class MobileScreenData
{
    public string Receipt { get; set; } = string.Empty;
    public OrderDto[] Orders { get; set; } = System.Array.Empty<OrderDto>();
    public bool ShowCancelButton { get; set; } = false;
    public int Offset { get; set; } = 0;
    public int Selected { get; set; } = 0;

    public const int ItemsOnPage = 6;
        
    /// <summary>
    /// Переходит на следующую страницу
    /// </summary>
    public void NextPage()
    {
        // With 13 orders the offset goes 0, 6, 12 and then stops, since 12 + 6 is not below 13.
        if (Offset + ItemsOnPage < Orders.Length)
            Offset += ItemsOnPage;
    }

    /// <summary>
    /// Переходит на предыдущую страницу
    /// </summary>
    public void PreviousPage()
    {
        if (Offset >= ItemsOnPage)
            Offset -= ItemsOnPage;
    }
}
