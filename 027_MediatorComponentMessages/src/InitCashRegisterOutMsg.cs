/*
 * Outgoing cash register initialization request whose condition and action are
 * InitCashRegisterComponentMsgCondition and InitCashRegisterComponentMsgAction. There is no Write
 * override, so the InitCashRegisterMsgData payload is never filled from component state.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace MediatorComponent.Messages
{
	public class InitCashRegisterOutMsg : OutputMessage
    {
        public InitCashRegisterOutMsg(MediatorComponent controllerComponent)
            : base(controllerComponent)
        {
        	Data = new InitCashRegisterMsgData();
        }

        public override bool CalculateCondition()
        {
            return ((MediatorComponent)Component).InitCashRegisterComponentMsgCondition();
        }

        public override void Work()
        {
            ((MediatorComponent)Component).InitCashRegisterComponentMsgAction();
        }
    }
}
