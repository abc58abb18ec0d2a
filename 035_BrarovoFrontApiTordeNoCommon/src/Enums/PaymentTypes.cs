namespace Brarovo.Front.Api.TordeNo.Common.Enums
{
    /// <summary> 
    /// Типы оплаты
    /// </summary>
    public enum PaymentTypes
    {
        /// <summary>
        /// Unknown is the zero value, so it is the default for any PaymentTypes field that is never
        /// assigned.
        /// </summary>
        Unknown,
        Cash,
        VirtualCash,
        Card,
        WriteOff,
        Sbp,
        //Forexpay: Не фискальная оплата в заказе
        NonFiscalPayment,
        // Оплата внешней системой и скидка: в истории заказов показываются под своим именем
        ExternalPayment,
        Discount,
    }
}
