/*
 * Incoming init request, accepted while the component is Waiting or Initialized. Its Work runs the
 * blocking register wait on the component.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace CashConfigurationComponent
{
    public class InitCashRegisterInpMsg : InputMessage
    {
        public InitCashRegisterInpMsg(CashConfigurationComponent cashConfigurationComponent) : base(
            cashConfigurationComponent)
        {
            Data = new InitCashRegisterMsgData();
        }

        public override bool CalculateCondition() => ((CashConfigurationComponent) Component).InitCashRegisterMsgCondition();

        /// <summary>
        /// Work returns only after WaitCashRegister finishes.
        /// </summary>
        public override void Work() => ((CashConfigurationComponent) Component).WaitCashRegister();
    }
}
