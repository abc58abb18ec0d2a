/*
 * Copies the notification held by the model component into an outgoing ControllerNotificationData
 * message. The component decides when the message may go. After it is sent, the component marks
 * the notification as handed over, so a processed-confirmation can follow and the next
 * notification can be accepted.
 */
namespace ModelComponent.Messages
{
    using ComponentBase;
    using InterComponentContracts.Datas;

    /// <summary>Сообщение ModelComponent:OutputControllerNotificationMessage.</summary>
    class OutputControllerNotificationMessage : OutputMessage
    {
        /// <summary>Создаёт экземпляр <see cref="OutputControllerNotificationMessage"/>.</summary>
        /// <param name="component">Ссылка на компонент.</param>
        public OutputControllerNotificationMessage(Component component) : base(component)
        {
            // Each instance owns one data object, which Write refills before every send.
            Data = new ControllerNotificationData();
        }

        /// <summary>Вычисление условия сообщения.</summary>
        /// <returns>Выполнено ли условие отправки сообщения.</returns>
        public override bool CalculateCondition()
        {
            // True only while a notification is waiting, the component is idle and no single
            // command is pending.
            return ((ModelComponent)Component).OutputControllerNotificationCondition();
        }

        /// <summary>Инициализация сообщения данными из компонента.</summary>
        public override void Write()
        {
            // All three fields are copied as they stand; NotificationOrderData may be null if the
            // incoming notification carried none.
            ControllerNotificationData data = (ControllerNotificationData)Data;
            data.NotificationType = ((ModelComponent)Component).NotificationType;
            data.NotificationContent = ((ModelComponent)Component).NotificationContent;
            data.NotificationOrderData = ((ModelComponent)Component).NotificationOrderData;
        }

        /// <summary>Действия после отправки сообщения.</summary>
        public override void Work()
        {
            ((ModelComponent)Component).OutputControllerNotificationAction();
        }
    }
}
