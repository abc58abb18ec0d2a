/*
 * Input message that carries InitCommandProcessorData. The owning CommandProcessorComponent
 * decides whether it applies, and handling it calls the component's InitDependency.
 */
using CommandProcessorComponent.Services;
using ComponentBase;
using InterComponentContracts.Datas;
using Brarovo.Front.Api;

namespace CommandProcessorComponent.Messages
{
    public class InitCommandProcessorInpMsg : InputMessage
    {
        public InitCommandProcessorInpMsg(Component component) : base(component)
        {
            Data = new InitCommandProcessorData();
        }

        public override bool CalculateCondition()
        {
            // The cast requires the owning component to be a CommandProcessorComponent, and any
            // other component throws InvalidCastException.
            return ((CommandProcessorComponent)this.Component).InitCommandProcessorMsgCondition();                
        }

        public override void Work()
        {
            ((CommandProcessorComponent) this.Component).InitDependency();
        }
    }
}
