using InterComponentContracts.Dto.Order;

namespace InterComponentContracts.Datas
{
    /// <summary>
    /// Same shape as ControllerNotificationData; the type decides which side receives it.
    /// </summary>
    public class NotificationData : ComponentBase.Data
    {
        /// <summary>
        /// Тип события Core
        /// </summary>
        public string NotificationType { get; set; } = string.Empty;
        /// <summary>
        /// Сериализованный json с данными notification'а
        /// </summary>
        public string NotificationContent { get; set; } = string.Empty;

        /// <summary>
        /// Данные заказа нотификации
        /// </summary>
        public OrderDto NotificationOrderData { get; set; }

        /// <summary>
        /// NotificationOrderData is copied by reference, so the copy shares the same OrderDto.
        /// </summary>
        public override void Copy(ComponentBase.Data data)
        {
            NotificationType = ((NotificationData)data).NotificationType;
            NotificationContent = ((NotificationData)data).NotificationContent;
            NotificationOrderData = ((NotificationData)data).NotificationOrderData;
        }
    }
}
