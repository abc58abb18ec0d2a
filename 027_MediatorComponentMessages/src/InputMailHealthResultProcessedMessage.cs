/*
 * Acknowledges that a health result was processed. The MailHealthResultProcessed payload is never
 * read, and Work only calls InputMailHealthResultProcessedAction.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace MediatorComponent.Messages
{
    internal class InputMailHealthResultProcessedMessage : InputMessage
    {
        public InputMailHealthResultProcessedMessage(Component component)
            : base(component)
        {
            Data = new MailHealthResultProcessed();
        }

        /// <summary>
        /// Always true, so this message has no gate on component state.
        /// </summary>
        public override bool CalculateCondition()
        {
            return true;
        }

        public override void Read()
        {
        }

        public override void Work()
        {
            ((MediatorComponent)Component).InputMailHealthResultProcessedAction();
        }
    }
}
