/*
 * Outgoing model notifier start message. Its ModelNotifierStartData payload stays as constructed,
 * since Write is empty. CalculateCondition and Work call OutputModelNotifierStartCondition and
 * OutputModelNotifierStartAction on the MediatorComponent.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace MediatorComponent.Messages
{
	internal class OutputModelNotifierStartMessage : OutputMessage
    {
        public OutputModelNotifierStartMessage(Component component)
            : base(component)
        {
	        Data = new ModelNotifierStartData();
        }

        public override bool CalculateCondition()
        {
	        return ((MediatorComponent) Component).OutputModelNotifierStartCondition();
        }

        public override void Write()
        {
            
        }

        public override void Work()
        {
	        ((MediatorComponent)Component).OutputModelNotifierStartAction();
        }
    }
}
