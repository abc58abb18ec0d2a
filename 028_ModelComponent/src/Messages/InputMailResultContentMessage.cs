namespace ModelComponent.Messages
{
    using ComponentBase;
    using InterComponentContracts.Datas;

    /// <summary>Сообщение ModelComponent:InputMailResultContentMessage.</summary>
    class InputMailResultContentMessage : InputMessage
    {
        /// <summary>Создаёт экземпляр <see cref="InputMailResultContentMessage"/>.</summary>
        /// <param name="component">Ссылка на компонент.</param>
        public InputMailResultContentMessage(Component component) : base(component)
        {
            // The content is the result of the command sent last; it is handled as init data or as
            // a command result.
            Data = new PluginMailResultContent();
        }

        /// <summary>Вычисление условия сообщения.</summary>
        /// <returns>Выполнено ли условие получения сообщения.</returns>
        public override bool CalculateCondition()
        {
            // Accepted only after a command has been sent and while it is still pending.
            return ((ModelComponent)Component).InputResultContentCondition();
        }

        /// <summary>Запись данных из сообщения в компонент.</summary>
        public override void Read()
        {
            PluginMailResultContent data = (PluginMailResultContent)Data;
            ((ModelComponent)Component).CallResult = data.content;
        }

        /// <summary>Действия после получения сообщения.</summary>
        public override void Work()
        {
            ((ModelComponent)Component).InputResultContentAction();
        }
    }
}
