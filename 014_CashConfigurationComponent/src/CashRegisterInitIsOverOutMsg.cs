/*
 * Outgoing message that fires once the component reaches Initialized. Write copies the component's
 * success flag into a CashRegisterInitResultData payload, and Work then returns the component to
 * Waiting.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace CashConfigurationComponent
{
    public class CashRegisterInitIsOverOutMsg : OutputMessage
    {
        public CashRegisterInitIsOverOutMsg(CashConfigurationComponent cashConfigurationComponent) :
            base(cashConfigurationComponent)
        {
            Data = new CashRegisterInitResultData();
        }

        public override bool CalculateCondition() => ((CashConfigurationComponent) Component).InitIsOverMsgCondition();

        public override void Write()
        {
            var internalData = (CashRegisterInitResultData) Data;
            internalData.IsInitializedSuccess = ((CashConfigurationComponent) Component).IsInitializedSuccess;
        }

        /// <summary>
        /// Resetting to Waiting makes the condition false again, so each wait is reported once.
        /// </summary>
        public override void Work() => ((CashConfigurationComponent) Component).AfterInitAction();
    }
}
