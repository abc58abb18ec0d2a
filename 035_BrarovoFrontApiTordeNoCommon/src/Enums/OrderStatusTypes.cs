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
    }
}
