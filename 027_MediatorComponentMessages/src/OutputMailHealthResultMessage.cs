/*
 * Outgoing health result. Write copies the component's HealthCommand, the value
 * InputMailHealthCommandMessage.Read stores, into MailHealthResultContent.content.
 * CalculateCondition and Work call SendMailHealthResultContentCondition and
 * SendMailHealthResultContentAction.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace MediatorComponent.Messages
{
    internal class OutputMailHealthResultMessage : OutputMessage
    {
        public OutputMailHealthResultMessage(Component component)
            : base(component)
        {
            Data = new MailHealthResultContent();
        }

        public override bool CalculateCondition()
        {
            return ((MediatorComponent)Component).SendMailHealthResultContentCondition();
        }

        public override void Write()
        {
            var obj = Data as MailHealthResultContent;
            // The content is the health command value itself, as held on the component when Write
            // runs.
            obj.content = ((MediatorComponent)Component).HealthCommand;
        }

        public override void Work()
        {
            ((MediatorComponent)Component).SendMailHealthResultContentAction();
        }
    }
}
