/*
 * Input message that delivers PluginCallModelData to the CommandProcessorComponent. Read copies
 * its Command into the component's InputCommands, and Work runs InputCallModelAction.
 * InputCallModelCondition on the component decides when the message applies.
 */
using CommandProcessorComponent.Services;
using ComponentBase;
using InterComponentContracts.Datas;

namespace CommandProcessorComponent.Messages
{
    internal class InputCallModelMessage : InputMessage
    {
        public InputCallModelMessage(Component component) : base(component)
        {
            Data = new PluginCallModelData();
        }

        public override bool CalculateCondition()
        {
            return ((CommandProcessorComponent)this.Component).InputCallModelCondition();
        }

        /// <summary>
        /// Read only hands the commands over, and processing happens in Work.
        /// </summary>
        public override void Read()
        {
            ((CommandProcessorComponent)this.Component).InputCommands = ((PluginCallModelData)this.Data).Command;
        }

        public override void Work()
        {
            ((CommandProcessorComponent)this.Component).InputCallModelAction();
        }
    }
}
