namespace ModelComponent.Messages
{
    using ComponentBase;
    using InterComponentContracts.Datas;

    /// <summary>Сообщение ModelComponent:InputCallModelMessage.</summary>
    class InputCallModelMessage : InputMessage
    {
        /// <summary>Создаёт экземпляр <see cref="InputCallModelMessage"/>.</summary>
        /// <param name="component">Ссылка на компонент.</param>
        public InputCallModelMessage(Component component) : base(component)
        {
            // Read casts Data to this type, so it must stay a CallModelData.
            Data = new CallModelData();
        }

        /// <summary>Вычисление условия сообщения.</summary>
        /// <returns>Выполнено ли условие получения сообщения.</returns>
        public override bool CalculateCondition()
        {
            // Accepted only while idle or waiting to notify, and when no command is in flight.
            return ((ModelComponent)Component).InputCallModelCondition();
        }

        /// <summary>Запись данных из сообщения в компонент.</summary>
        public override void Read()
        {
            CallModelData data = (CallModelData)Data;
            ((ModelComponent)Component).Function = data.function;
            ((ModelComponent)Component).ActionGuid = data.actionGuid;
        }

        /// <summary>Действия после получения сообщения.</summary>
        public override void Work()
        {
            ((ModelComponent)Component).InputCallModelAction();
        }
    }
}
