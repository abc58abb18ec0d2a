/*
 * Carries a notification's type, its serialized content and the order data attached to it.
 */
using InterComponentContracts.Dto.Order;

namespace InterComponentContracts.Datas
{
    public class ControllerNotificationData : ComponentBase.Data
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
        /// Copy assigns all three members from the source, which must be a
        /// ControllerNotificationData or the cast throws. A source whose strings were never set
        /// passes on empty strings, not null.
        /// </summary>
        public override void Copy(ComponentBase.Data data)
        {
            NotificationType = ((ControllerNotificationData)data).NotificationType;
            NotificationContent = ((ControllerNotificationData)data).NotificationContent;
            NotificationOrderData = ((ControllerNotificationData)data).NotificationOrderData;
        }
    }
}
