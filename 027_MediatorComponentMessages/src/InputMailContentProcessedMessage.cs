/*
 * Acknowledges that mail content was processed. It carries a PluginMailContentProcessed object but
 * reads nothing from it, and Work only calls InputMailContentProcessedAction.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace MediatorComponent.Messages
{
	internal class InputMailContentProcessedMessage : InputMessage
    {
        public InputMailContentProcessedMessage(Component component)
            : base(component)
        {
			Data = new PluginMailContentProcessed();
		}

        /// <summary>
        /// Returns true with no MediatorComponent check, unlike the sibling input messages.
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
            ((MediatorComponent) Component).InputMailContentProcessedAction();
        }
    }
}
