/*
 * Receives a plugin call result. Read copies CallResult from PluginCallResultData into the
 * component's MailResultContent, the same property OutputMailResultContentMessage.Write copies
 * into its outgoing content. CalculateCondition and Work call InputCallResultCondition and
 * InputCallResultAction.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace MediatorComponent.Messages
{
    internal class InputCallResultMessage : InputMessage
    {
        public InputCallResultMessage(Component component)
            : base(component)
        {
            Data = new PluginCallResultData();
        }

        public override bool CalculateCondition()
        {
            return ((MediatorComponent) Component).InputCallResultCondition();
        }

        public override void Read()
        {
            var castedData = (PluginCallResultData) Data;
            ((MediatorComponent) Component).MailResultContent = castedData.CallResult;
        }

        public override void Work()
        {
            ((MediatorComponent) Component).InputCallResultAction();
        }
    }
}
