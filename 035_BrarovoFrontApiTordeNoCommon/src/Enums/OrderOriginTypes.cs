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
        COUNTER,
        /// <summary>
        /// ДТ
        /// </summary>
        DT,
        /// <summary>
        /// Каффе
        /// </summary>
        CAFE,
        /// <summary>
        /// ЗоЗ
        /// </summary>
        WUW,
        /// <summary>
        /// ХолодныйКиоск
        /// </summary>
        COLDKIOSK,
    }
}
