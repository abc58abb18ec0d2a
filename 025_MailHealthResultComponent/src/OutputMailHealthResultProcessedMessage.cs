/*
 * Output half of the cycle: open only while the component is in SendContentProcessed, it carries a
 * MailHealthResultProcessed object, and its Work returns the component to WaitForContent so the
 * next content can be accepted.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace MailHealthResultComponent
{
    internal class OutputMailHealthResultProcessedMessage : OutputMessage
    {
        public OutputMailHealthResultProcessedMessage(Component component)
            : base(component)
        {
            Data = new MailHealthResultProcessed();
        }

        public override bool CalculateCondition()
        {
            return ((MailHealthResultComponent)Component).OutputMailHealthResultProcessedCondition();
        }

        public override void Write()
        {
        }

        public override void Work()
        {
            ((MailHealthResultComponent)Component).OutputMailHealthResultProcessedAction();
        }
    }
}
