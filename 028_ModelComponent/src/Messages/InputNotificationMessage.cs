namespace ModelComponent.Messages
{
    using ComponentBase;
    using InterComponentContracts.Datas;

    /// <summary>Сообщение ModelComponent:InputNotificationMessage.</summary>
    class InputNotificationMessage : InputMessage
    {
        /// <summary>Создаёт экземпляр <see cref="InputNotificationMessage"/>.</summary>
        /// <param name="component">Ссылка на компонент.</param>
        public InputNotificationMessage(Component component) : base(component)
        {
            // Read copies type, content and order into the component before the action runs.
            Data = new NotificationData();
        }

        /// <summary>Вычисление условия сообщения.</summary>
        /// <returns>Выполнено ли условие получения сообщения.</returns>
        public override bool CalculateCondition()
        {
            // A notification is refused while a command is pending or a result is waiting to be
            // sent.
            return ((ModelComponent)Component).InputNotificationContidion();
        }

        /// <summary>Запись данных из сообщения в компонент.</summary>
        public override void Read()
        {
            NotificationData data = (NotificationData)Data;
            ((ModelComponent)Component).NotificationType = data.NotificationType;
            ((ModelComponent)Component).NotificationContent = data.NotificationContent;
            ((ModelComponent)Component).NotificationOrderData = data.NotificationOrderData;
        }

        /// <summary>Действия после получения сообщения.</summary>
        public override void Work()
        {
            ((ModelComponent)Component).InputNotificationAction();
        }
    }
}
