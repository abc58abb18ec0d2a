/*
 * Output message that publishes the component's OutputCommandResult as
 * PluginCallResultData.CallResult. Write copies the result into the data, Work calls
 * OutputCallResultAction, and OutputCallResultCondition on the component decides when the message
 * applies.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace CommandProcessorComponent.Messages
{
    public class OutputCallResultMessage : OutputMessage
    {
        public OutputCallResultMessage(Component component) : base(component)
        {
            this.Data = new PluginCallResultData();
        }

        public override bool CalculateCondition()
        {
            return ((CommandProcessorComponent)this.Component).OutputCallResultCondition();
        }

        /// <summary>
        /// The value carried out is the one the component holds at the moment Write runs.
        /// </summary>
        public override void Write()
        {
            ((PluginCallResultData)this.Data).CallResult = ((CommandProcessorComponent)this.Component).OutputCommandResult;
        }

        public override void Work()
        {
            ((CommandProcessorComponent)this.Component).OutputCallResultAction();
        }

    }

}
