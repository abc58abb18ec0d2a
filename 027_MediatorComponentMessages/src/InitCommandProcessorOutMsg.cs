/*
 * Outgoing command processor initialization request. CalculateCondition and Work hand off to
 * InitCommandProcessorComponentMsgCondition and InitCommandProcessorComponentMsgAction. With no
 * Write override, the InitCommandProcessorData payload keeps its freshly constructed state.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace MediatorComponent.Messages
{
    public class InitCommandProcessorOutMsg : OutputMessage
    {
        public InitCommandProcessorOutMsg(Component component)
            : base(component)
        {
            Data = new InitCommandProcessorData();
        }

        public override bool CalculateCondition()
        {
            return ((MediatorComponent)Component).InitCommandProcessorComponentMsgCondition();
        }

        public override void Work()
        {
            ((MediatorComponent)Component).InitCommandProcessorComponentMsgAction();
        }        
    }
}
