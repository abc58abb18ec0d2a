/*
 * Outgoing mail-health start message. Its StartMailHealthCommandData payload stays as constructed
 * because Write is empty. CalculateCondition and Work call OutputMailHealthCommandStartCondition
 * and OutputMailHealthCommandStartAction.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace MediatorComponent.Messages
{
	internal class OutputMailHealthCommandStartMessage : OutputMessage
    {
        public OutputMailHealthCommandStartMessage(Component component)
            : base(component)
        {
	        Data = new StartMailHealthCommandData();
        }

        public override bool CalculateCondition()
        {
	        return ((MediatorComponent) Component).OutputMailHealthCommandStartCondition();
        }

        public override void Write()
        {
            
        }

        public override void Work()
        {
	        ((MediatorComponent)Component).OutputMailHealthCommandStartAction();
        }
    }
}
