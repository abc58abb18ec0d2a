/*
 * Feeds mail text into MailHealthResultComponent: Read copies the content field of its
 * MailHealthResultContent into the component, and Work has the component send it.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace MailHealthResultComponent
{
    internal class InputMailHealthResultMessage : InputMessage
    {
        public InputMailHealthResultMessage(Component component)
            : base(component)
        {
            Data = new MailHealthResultContent();
        }

        public override bool CalculateCondition()
        {
            // Open only in WaitForContent, so new content waits until the processed output resets
            // the state.
            return ((MailHealthResultComponent)Component).InputMailContentCondition();
        }

        public override void Read()
        {
            ((MailHealthResultComponent)Component).Content = ((MailHealthResultContent)Data).content;
        }

        public override void Work()
        {
            ((MailHealthResultComponent)Component).InputMailContentAction();
        }
    }
}
