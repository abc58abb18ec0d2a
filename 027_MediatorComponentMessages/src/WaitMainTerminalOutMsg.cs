/*
 * Outgoing request to wait for the main terminal, carrying a WaitMainTerminalData that no Write
 * override fills. Work calls WaitMainTerminalStatusChangedMsgAction.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace MediatorComponent.Messages
{
    public class WaitMainTerminalOutMsg : OutputMessage
    {
        public WaitMainTerminalOutMsg(MediatorComponent controllerComponent)
            : base(controllerComponent)
        {
			Data = new WaitMainTerminalData();
        }

        /// <summary>
        /// Returns true with no component check, unlike the other Wait messages.
        /// </summary>
        public override bool CalculateCondition()
        {
            return true;
        }

        public override void Work()
        {
            ((MediatorComponent)Component).WaitMainTerminalStatusChangedMsgAction();
        }        
    }
}
