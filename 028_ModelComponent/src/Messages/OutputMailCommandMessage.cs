namespace ModelComponent.Messages
{
    using ComponentBase;
    using InterComponentContracts.Datas;

    /// <summary>Сообщение ModelComponent:OutputMailCommandMessage.</summary>
    class OutputMailCommandMessage : OutputMessage
    {
        /// <summary>Создаёт экземпляр <see cref="OutputMailCommandMessage"/>.</summary>
        /// <param name="component">Ссылка на компонент.</param>
        public OutputMailCommandMessage(Component component) : base(component)
        {
            // Carries a single command for the outside side to run.
            Data = new PluginCommandData();
        }

        /// <summary>Вычисление условия сообщения.</summary>
        /// <returns>Выполнено ли условие отправки сообщения.</returns>
        public override bool CalculateCondition()
        {
            // Sent once per command; the action sets commandSent so it is not repeated.
            return ((ModelComponent)Component).OutputOneCommandCondition();
        }

        /// <summary>Инициализация сообщения данными из компонента.</summary>
        public override void Write()
        {
            PluginCommandData data = (PluginCommandData)Data;
            // Holds one command line; a JoinSessions line holds several commands separated by
            // tabs.
            data.command = ((ModelComponent)Component).OneCommand;
        }
        
        /// <summary>Действия после отправки сообщения.</summary>
        public override void Work()
        {
            ((ModelComponent)Component).OutputOneCommandAction();
        }
    }
}
