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
    }
}
