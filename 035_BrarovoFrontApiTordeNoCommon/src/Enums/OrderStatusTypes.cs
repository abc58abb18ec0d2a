namespace Brarovo.Front.Api.TordeNo.Common.Enums
{
    /// <summary>
    /// Состояние заказа.
    /// </summary>
    public enum OrderStatusTypes
    {
        /// <summary> Новый </summary>
        New = 0,
        /// <summary> Пречек </summary>
        Bill = 1,
        /// <summary> Закрыт </summary>
        Closed = 2,
        /// <summary> Удален </summary>
        Deleted = 3,
        /// <summary> Оплата не проведена </summary>
        Unprocessed = 4,
        /// <summary> Не фискализирован </summary>
        Unfiscalized = 5,
        /// <summary> Ожидает фискализации </summary>
        PendingUnfiscalized = 6,
    }
}
