namespace Brarovo.Front.Api.TordeNo.Common.Enums
{
    /// <summary>
    /// Состояние оплаты
    /// </summary>
    public enum InternalPaymentStatus
    {
        /// <summary>
        /// Новый платеж. Вот-вот пойдет в оплату
        /// </summary>
        New = 0,
        /// <summary>
        /// Платеж обработан. Но может оказаться отмененным.
        /// </summary>
        Processed = 1,
        /// <summary>
        /// Отмена оплаты во время обработки (уже после того как ее принял процессинговый центр)
        /// </summary>
        Cancelled = 2,
        /// <summary>
        /// Платеж проведен. Сторнирован.
        /// </summary>
        Storned = 3,
        /// <summary>
        /// Состояние оплаты не распознано.
        /// </summary>
        Error = 4,
    }
}
