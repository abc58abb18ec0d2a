/*
 * Start signal for the component: its condition holds only while the owning
 * MailHealthCommandComponent is in WaitForStart, and its Work fetches a health command from the
 * mailbox, stores it and switches the component to SendCommand.
 */
using System.Transactions;
using ComponentBase;
using InterComponentContracts.Datas;
using NLog;


namespace MailHealthCommandComponent
{
    /// <summary>
    /// Входной сигнал для старта работы компонента
    /// </summary>
    internal class InputMailHealthCommandStartMessage : InputMessage
    {
        public InputMailHealthCommandStartMessage(Component component) :
            base(component)
        {
            Data = new StartMailHealthCommandData();
        }

        public override bool CalculateCondition()
        {
            return ((MailHealthCommandComponent) Component).InputStartMailHealthCommandCondtion();
        }

        /// <summary>
        /// Empty because the start signal carries no input of its own and only triggers the fetch.
        /// </summary>
        public override void Read() {}

        public override void Work()
        {
            ((MailHealthCommandComponent) Component).InputStartMailHealthCommandAction();
        }
    }
}
