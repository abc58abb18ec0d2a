/*
 * Outgoing mail result. Write copies the component's MailResultContent into
 * PluginMailResultContent.content; InputCallResultMessage.Read fills that property from a plugin
 * call result. CalculateCondition and Work call SendMailResultContentCondition and
 * SendMailResultContentAction.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace MediatorComponent.Messages
{
    internal class OutputMailResultContentMessage : OutputMessage
    {
        public OutputMailResultContentMessage(Component component)
            : base(component)
        {
	        Data = new PluginMailResultContent();
        }

        public override bool CalculateCondition()
        {
            return ((MediatorComponent) Component).SendMailResultContentCondition();
        }

        public override void Write()
        {
            var obj = Data as PluginMailResultContent;
            obj.content = ((MediatorComponent) Component).MailResultContent;
        }

        public override void Work()
        {
            ((MediatorComponent) Component).SendMailResultContentAction();
        }
    }
}
