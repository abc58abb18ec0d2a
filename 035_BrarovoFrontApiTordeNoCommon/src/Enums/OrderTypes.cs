/*
 * Lists the kinds of order, numbered implicitly from zero in the order declared.
 */
namespace Brarovo.Front.Api.TordeNo.Common.Enums
{
    /// <summary>
    /// Тип заказа.
    /// </summary>
    public enum OrderTypes
    {
        /// <summary>
        /// Undefined comes first, so it has value zero and is the enum's default.
        /// </summary>
        Undefined,
        TakeIn,
        TakeOut,
        AutoOrder,
        DeliveryCourier,
        DeliveryPickup,
    }
}
