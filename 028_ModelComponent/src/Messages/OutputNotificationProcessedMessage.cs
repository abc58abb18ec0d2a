namespace ModelComponent.Messages
{
    using ComponentBase;
    using InterComponentContracts.Datas;

    /// <summary>Сообщение ModelComponent:OutputNotificationProcessedMessage.</summary>
    class OutputNotificationProcessedMessage : OutputMessage
    {
        /// <summary>Создаёт экземпляр <see cref="OutputNotificationProcessedMessage"/>.</summary>
        /// <param name="component">Ссылка на компонент.</param>
        public OutputNotificationProcessedMessage(Component component) : base(component)
        {
            // Tells the mediator that the notification it sent has been passed on, so it may send
            // the next one.
            Data = new PluginMailContentProcessed();
        }

        /// <summary>Вычисление условия сообщения.</summary>
        /// <returns>Выполнено ли условие отправки сообщения.</returns>
        public override bool CalculateCondition()
        {
            return ((ModelComponent)Component).OutputNotificationProcessedCondition();
        }

        /// <summary>Действия после отправки сообщения.</summary>
        public override void Work()
        {
            ((ModelComponent)Component).OutputNotificationProcessedAction();
        }
    }
}
