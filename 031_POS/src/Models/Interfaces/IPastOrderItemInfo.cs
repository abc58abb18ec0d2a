/*
 * Holds one line of a past order: the name, the kitchen size name, the amount and an integer sum.
 */
namespace POS.Models.Interfaces
{
    public interface IPastOrderItemInfo
    {
        int Amount { get; set; }
        string Name { get; set; }
        string ProductSizeKitchenName { get; set; }
        int ResultSum { get; set; }
    }
}
