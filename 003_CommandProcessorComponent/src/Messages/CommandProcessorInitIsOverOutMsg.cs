using ComponentBase;
using InterComponentContracts.Datas;

namespace CommandProcessorComponent.Messages
{
    /// <summary>
    /// Сообщение о том что инициализация обработчика команд завершена.
    /// </summary>
    public class CommandProcessorInitIsOverOutMsg : OutputMessage
    {
        /// <summary>
        /// CommandProcessorInitIsOverOutMsg.
        /// </summary>
        /// <param name="component">Компонент.</param>
        public CommandProcessorInitIsOverOutMsg(ComponentBase.Component component)
            : base(component)
        {
            // Data is created here so Write can cast it to this type without a null check.
            Data = new CommandProcessorInitResultData();
        }

        /// <summary>
        /// CalculateCondition.
        /// </summary>
        /// <returns>Выполнится ли оповещение.</returns>
        public override bool CalculateCondition()
        {
            // Both casts assume the message is only built for a CommandProcessorComponent; any
            // other component throws InvalidCastException.
            return ((CommandProcessorComponent)Component).InitIsOverMsgCondition();
        }

        /// <summary>
        /// Write.
        /// </summary>
        public override void Write()
        {
            ((CommandProcessorInitResultData)Data).IsInitializedSuccess = ((CommandProcessorComponent)Component).IsDependencyInitializedSuccess;
        }

        /// <summary>
        /// Work.
        /// </summary>
        public override void Work()
        {
            ((CommandProcessorComponent)Component).AfterInitAction();
        }
    }
}
