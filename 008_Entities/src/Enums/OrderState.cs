/*
 * Order states, numbered 0 (New) through 5 (Finished) in declaration order.
 */
namespace Entities.Enums
{
    public enum OrderState
    {
        New,
        Sales,
        PrepareSales,
        PrepareSubTotal,
        SubTotal,
        Finished
    }
}
