/*
 * Delivers the command processor's initialization result to the MediatorComponent. Read stores
 * IsInitializedSuccess from CommandProcessorInitResultData in
 * IsCommandProcessorInitializedSuccess. CalculateCondition and Work call
 * CommandProcessorInitIsOverMsgCondition and ProcessCommandProcessorInitResult.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace MediatorComponent.Messages
{
	public class CommandProcessorInitIsOverInpMsg : InputMessage
    {
        /// <summary>
        /// Any Component is accepted, but every override casts it to MediatorComponent, so any
        /// other Component type throws InvalidCastException at the first cast.
        /// </summary>
        public CommandProcessorInitIsOverInpMsg(Component component)
            : base(component)
        {
            Data = new CommandProcessorInitResultData();
        }

        public override bool CalculateCondition()
        {
            return ((MediatorComponent)Component).CommandProcessorInitIsOverMsgCondition();
        }

        public override void Read()
        {
            var castedData = (CommandProcessorInitResultData)Data;
            ((MediatorComponent)Component).IsCommandProcessorInitializedSuccess = castedData.IsInitializedSuccess;
        }

        public override void Work()
        {
            ((MediatorComponent)Component).ProcessCommandProcessorInitResult();
        }
    }
}
