/*
 * Reports the end of waiting for the main terminal. Read copies IsInitializedSuccess from
 * MainTerminalComponentWaitResultData into IsMainTerminalAvailable. CalculateCondition and Work
 * call MainTerminalWaitIsOverMsgCondition and ProcessMainTerminalWaitIsOverResult.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace MediatorComponent.Messages
{
    public class MainTerminalWaitIsOverInpMsg : InputMessage
    {
        /// <summary>
        /// The MediatorComponent parameter type means the casts in the overrides succeed for the
        /// component given here.
        /// </summary>
        public MainTerminalWaitIsOverInpMsg(MediatorComponent controllerComponent)
            : base(controllerComponent)
        {
            Data = new MainTerminalComponentWaitResultData();
        }

        public override bool CalculateCondition()
        {
            return ((MediatorComponent)Component).MainTerminalWaitIsOverMsgCondition();
        }

        public override void Read()
        {
            var castedData = (MainTerminalComponentWaitResultData)Data;
            ((MediatorComponent)Component).IsMainTerminalAvailable = castedData.IsInitializedSuccess;
        }

        public override void Work()
        {
            ((MediatorComponent)Component).ProcessMainTerminalWaitIsOverResult();
        }
    }
}
