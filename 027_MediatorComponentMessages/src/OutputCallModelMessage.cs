/*
 * Outgoing plugin call. Write copies the MediatorComponent's Command into
 * PluginCallModelData.Command; this is the same value InputMailCommandMessage.Read stores.
 * CalculateCondition and Work call OutputCallModelCondition and OutputCallModelAction.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace MediatorComponent.Messages
{
    internal class OutputCallModelMessage : OutputMessage
    {
        public OutputCallModelMessage(Component component)
            : base(component)
        {
            Data = new PluginCallModelData();
        }

        public override bool CalculateCondition()
        {
            return ((MediatorComponent) Component).OutputCallModelCondition();
        }

        public override void Write()
        {
	        var obj = Data as PluginCallModelData;
            obj.Command = ((MediatorComponent)Component).Command;
        }

        public override void Work()
        {
            ((MediatorComponent) Component).OutputCallModelAction();
        }
    }
}
