namespace ModelComponent.Messages
{
    using ComponentBase;
    using InterComponentContracts.Datas;

    /// <summary>Сообщение ModelComponent:OutputPluginDataMessage.</summary>
    class OutputPluginDataMessage : OutputMessage
    {
        /// <summary>Создаёт экземпляр <see cref="OutputPluginDataMessage"/>.</summary>
        /// <param name="component">Ссылка на компонент.</param>
        public OutputPluginDataMessage(Component component) : base(component)
        {
            // Carries the init command's result out once it has been received.
            Data = new PluginData();
        }

        /// <summary>Вычисление условия сообщения.</summary>
        /// <returns>Выполнено ли условие отправки сообщения.</returns>
        public override bool CalculateCondition()
        {
            // True only in SendInitModel once the init result has cleared OneCommand.
            return ((ModelComponent)Component).OutputPluginDataCondition();
        }

        /// <summary>Инициализация сообщения данными из компонента.</summary>
        public override void Write()
        {
            PluginData data = (PluginData)Data;
            // CallResult holds the init data here.
            data.callResult = ((ModelComponent)Component).CallResult;
            data.actionGuid = ((ModelComponent)Component).ActionGuid;
        }

        /// <summary>Действия после отправки сообщения.</summary>
        public override void Work()
        {
            ((ModelComponent)Component).OutputPluginDataAction();
        }
    }
}
