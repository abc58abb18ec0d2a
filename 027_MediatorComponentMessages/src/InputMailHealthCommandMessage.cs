/*
 * Receives a health command. Read copies healthCommand from HealthCommandData into the component's
 * HealthCommand, the property OutputMailHealthResultMessage.Write copies into
 * MailHealthResultContent.content. CalculateCondition and Work use InputMailHealthCommandCondition
 * and InputMailHealthCommandAction.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace MediatorComponent.Messages
{
    internal class InputMailHealthCommandMessage : InputMessage
    {
        public InputMailHealthCommandMessage(Component component)
            : base(component)
        {
            Data = new HealthCommandData();
        }

        public override bool CalculateCondition()
        {
            return ((MediatorComponent)Component).InputMailHealthCommandCondition();
        }

        public override void Read()
        {
            var castedData = (HealthCommandData)Data;
            ((MediatorComponent)Component).HealthCommand = castedData.healthCommand;
        }

        public override void Work()
        {
            ((MediatorComponent)Component).InputMailHealthCommandAction();
        }
    }
}
