namespace Entities.Enums
{
    /// <summary>
    /// Each channel has a with-register and a without-register member;
    /// CashConfiguration.IsConfigWithCashRegister needs a matching case for any new member.
    /// </summary>
    public enum CashTypes
    {
        Unknown,
        DT_WithCashRegister,
        DT_WithoutCashRegister,
        Counter_WithCashRegister,
        Counter_WithoutCashRegister,
        WUW_WithCashRegister,
        WUW_WithoutCashRegister,
        Cafe_WithCashRegister,
        Cafe_WithoutCashRegister,
        COLDKIOSK_WithCashRegister,
        COLDKIOSK_WithoutCashRegister,
        CalvaraDeliveryWithCash,
        CalvaraDeliveryCard,
        CalvaraPickupWithCash,
        CalvaraPickupCard,
        CalvaraDeliveryServiceDeliveryWithCash,
        CalvaraDeliveryServiceDeliveryCard,
        CalvaraDeliveryServicePickupWithCash,
        CalvaraDeliveryServicePickupCard,
        CalvaraDeliveryServiceExpressWithCash,
        CalvaraDeliveryServiceExpressCard
    }
}
