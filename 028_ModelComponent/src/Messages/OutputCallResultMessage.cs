namespace ModelComponent.Messages
{
    using ComponentBase;
    using InterComponentContracts.Datas;

    /// <summary>Сообщение ModelComponent:OutputCallResultMessage.</summary>
    class OutputCallResultMessage : OutputMessage
    {
        /// <summary>Создаёт экземпляр <see cref="OutputCallResultMessage"/>.</summary>
        /// <param name="component">Ссылка на компонент.</param>
        public OutputCallResultMessage(Component component) : base(component)
        {
            // Carries the whole batch result together with the action id used for performance
            // logging.
            Data = new CallResultData();
        }

        /// <summary>Вычисление условия сообщения.</summary>
        /// <returns>Выполнено ли условие отправки сообщения.</returns>
        public override bool CalculateCondition()
        {
            // Sent only once the batch has finished and no command is pending.
            return ((ModelComponent)Component).OutputCallResultCondition();
        }

        /// <summary>Инициализация сообщения данными из компонента.</summary>
        public override void Write()
        {
            CallResultData data = (CallResultData)Data;
            data.callResult = ((ModelComponent)Component).CallResult;
            data.actionGuid = ((ModelComponent)Component).ActionGuid;
        }

        /// <summary>Действия после отправки сообщения.</summary>
        public override void Work()
        {
            ((ModelComponent)Component).OutputCallResultAction();
        }
    }
}
