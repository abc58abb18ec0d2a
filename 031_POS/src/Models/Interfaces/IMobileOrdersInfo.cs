namespace POS.Models.Interfaces
{
    /// <summary>
    /// Инфа по опросу заказов.
    /// </summary>
    public interface IMobileOrdersInfo : IInfo
    {
        /// <summary>
        /// Информация о заказах.
        /// </summary>
        IMobileOrderInfo[] Orders { get; set; }

        /// <summary>
        /// Информация о заказе, для которого начинается балансировка.
        /// </summary>
        ICheckForMobileOrderInfo Check { get; set; }

        /// <summary>
        /// Сообщение
        /// </summary>
        string Message { get; set; }
    }
}
