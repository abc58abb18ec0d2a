namespace ModelComponent.Messages
{
    using ComponentBase;
    using InterComponentContracts.Datas;

    /// <summary>Сообщение ModelComponent:InputStartInitModelMessage.</summary>
    class InputStartInitModelMessage : InputMessage
    {
        /// <summary>Создаёт экземпляр <see cref="InputStartInitModelMessage"/>.</summary>
        /// <param name="component">Ссылка на компонент.</param>
        public InputStartInitModelMessage(Component component) : base(component)
        {
            // The message carries no payload, so Read does nothing.
            Data = new StartInitModelData();
        }

        /// <summary>Вычисление условия сообщения.</summary>
        /// <returns>Выполнено ли условие получения сообщения.</returns>
        public override bool CalculateCondition()
        {
            // Always true, so a start-init request is accepted in any state.
            return ((ModelComponent)Component).InputStartInitModelCondition();
        }

        /// <summary>Запись данных из сообщения в компонент.</summary>
        public override void Read()
        {
        }

        /// <summary>Действия после получения сообщения.</summary>
        public override void Work()
        {
            ((ModelComponent)Component).InputStartInitModelAction();
        }
    }
}
