/*
 * Output signal enabled while the component is in SendCommand, whose Write copies the component's
 * HealthCommand into its HealthCommandData.
 */
using ComponentBase;
using InterComponentContracts.Datas;
using NLog;

namespace MailHealthCommandComponent
{
    /// <summary>
    /// Выходной сигнал
    /// </summary>
    class OutputMailHealthCommandMessage : OutputMessage
    {
        public OutputMailHealthCommandMessage(Component component) :
            base(component)
        {
            Data = new HealthCommandData();
        }

        public override bool CalculateCondition()
        {
            return ((MailHealthCommandComponent) Component).OutputMailHealthCommandCondition();
        }

        public override void Write()
        {
            ((HealthCommandData) Data).healthCommand = ((MailHealthCommandComponent) Component).HealthCommand;
        }

        /// <summary>
        /// Fetches the next command through the same path as the start signal, so the state stays
        /// SendCommand and this output keeps firing.
        /// </summary>
        public override void Work()
        {
            ((MailHealthCommandComponent) Component).OutputMailHealthCommandAction();
        }
    }
}
