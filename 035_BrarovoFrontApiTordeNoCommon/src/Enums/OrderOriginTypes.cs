namespace Brarovo.Front.Api.TordeNo.Common.Enums
{
    /// <summary>
    /// Тип источника заказов для формирования списка заказов в мобильном приложении.
    /// </summary>
    public enum OrderOriginTypes
    {
        /// <summary>
        /// УОЗ
        /// </summary>
        Counter,
        /// <summary>
        /// ДТ
        /// </summary>
        Dt,
        /// <summary>
        /// Каффе
        /// </summary>
        Cafe,
        /// <summary>
        /// ЗоЗ
        /// </summary>
        Wuw,
        /// <summary>
        /// ХолодныйКиоск
        /// </summary>
        ColdKiosk,
        /// <summary>
        /// Касса
        /// </summary>
        Pos,
        /// <summary>
        /// Мобильное приложение
        /// </summary>
        Mobile,
        /// <summary>
        /// Доставка
        /// </summary>
        Delivery,
        /// <summary>
        /// Самовывоз
        /// </summary>
        Pickup,
        /// <summary>
        /// Служба доставки: доставка
        /// </summary>
        DeliveryServiceDelivery,
        /// <summary>
        /// Служба доставки: самовывоз
        /// </summary>
        DeliveryServicePickup,
        /// <summary>
        /// Служба доставки: экспресс
        /// </summary>
        DeliveryServiceExpress,
    }
}
