/*
 * Carries the cash register's initialization result into the MediatorComponent. Read copies
 * IsInitializedSuccess from CashRegisterInitResultData into IsCashRegisterAvailable.
 * CalculateCondition and Work hand off to CashRegisterInitIsOverMsgCondition and
 * ProcessCashRegisterInitResult.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace MediatorComponent.Messages
{
    public class CashRegisterInitIsOverInpMsg : InputMessage
    {
        /// <summary>
        /// The MediatorComponent parameter type means the casts in the overrides below succeed for
        /// the component given here.
        /// </summary>
        public CashRegisterInitIsOverInpMsg(MediatorComponent controllerComponent)
            : base(controllerComponent)
        {
            Data = new CashRegisterInitResultData();
        }

        public override bool CalculateCondition()
        {
            return ((MediatorComponent)Component).CashRegisterInitIsOverMsgCondition();
        }

        public override void Read()
        {
            // The cast relies on Data still holding the CashRegisterInitResultData created in the
            // constructor.
            var castedData = (CashRegisterInitResultData)Data;
            ((MediatorComponent)Component).IsCashRegisterAvailable = castedData.IsInitializedSuccess;
        }

        public override void Work()
        {
            ((MediatorComponent)Component).ProcessCashRegisterInitResult();
        }
    }
}
