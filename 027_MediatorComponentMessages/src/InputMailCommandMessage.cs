/*
 * Receives a plugin command. Read stores the data's command field in the component's Command
 * property, the same value OutputCallModelMessage.Write copies into PluginCallModelData.
 * CalculateCondition and Work call InputMailCommandCondition and InputMailCommandAction on the
 * MediatorComponent.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace MediatorComponent.Messages
{
	internal class InputMailCommandMessage : InputMessage
    {
        public InputMailCommandMessage(Component component)
            : base(component)
        {
            Data = new PluginCommandData();
        }

        public override bool CalculateCondition()
        {
            return ((MediatorComponent)Component).InputMailCommandCondition();
        }

        public override void Read()
        {
	        var castedData = (PluginCommandData) Data;
            ((MediatorComponent)Component).Command = castedData.command;
        }

        public override void Work()
        {
            ((MediatorComponent)Component).InputMailCommandAction();
        }
    }
}
