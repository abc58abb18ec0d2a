using System;

namespace BusinessLogicComponent
{
    /// <summary>
    /// Набор меток времени по ходу работы с заказом
    /// </summary>
    /// <remarks>
    /// В настоящий момент отметки faceTime полезны только для интеграции с системой Wise Pro (по ТЗ для целей аналитики)
    /// </remarks>
    public class WorkingTimestampService
    {
        /// <summary>
        /// Начало оформления заказа (создание пустого заказа)
        /// </summary>
        public DateTime? OrderCreationTime { get; private set; }

        /// <summary>
        /// Начало процесса оплаты
        /// </summary>
        /// <remarks>
        /// Метка не сбрасывается по итогам неудачных попыток оплаты - диагностика причин неуспеха
        /// должна осуществляться с помощью иных инструментов
        /// </remarks>
        public DateTime? PaymentBeginningTime { get; private set; }

        #region methods

        /// <summary>
        /// Отметить время начало оформления заказа
        /// </summary>
        /// <remarks>
        /// Обычно это вызов создания пустого заказа, однако в случае работы с существующим заказом
        /// можно указать произвольное - например, момент регистрации заказа в системе
        /// </remarks>
        /// <param name="dateTime">Необязательный аргумент, не указывать для обычного случая</param>
        public void MarkOrderCreationTime(DateTime? dateTime = null) => OrderCreationTime = dateTime ?? DateTime.Now;

        /// <summary>
        /// Отметить начало процесса оплаты
        /// </summary>
        public void MarkPaymentBeginningTime() => PaymentBeginningTime = DateTime.Now;

        /// <summary>
        /// Сбросить метку начала процесса оплаты, например, когда кассивая оставила заказ в работе
        /// и переключилась на другой заказ
        /// </summary>
        public void ResetPaymentBeginningTime() => PaymentBeginningTime = null;

        /// <summary>
        /// Сброс всех меток времени
        /// </summary>
        public void ResetAll()
        {
            // Clears both marks together, so a later view update sends null for both times until
            // MarkOrderCreationTime is called again.
            OrderCreationTime = null;
            // Unlike ResetPaymentBeginningTime, this also drops the order creation mark, so use it
            // only when the whole order is being left.
            PaymentBeginningTime = null;
        }

        #endregion // methods
    }
}
