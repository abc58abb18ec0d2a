/*
 * Outgoing request to wait for the KdsBalancer service, carrying WaitKdsBalancerData that no Write
 * override fills. CalculateCondition and Work call WaitKdsBalancerMsgCondition and
 * WaitKdsBalancerMsgAction.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace MediatorComponent.Messages
{
	public class WaitKdsBalancerOutMsg : OutputMessage
    {
        public WaitKdsBalancerOutMsg(Component component)
            : base(component)
        {
			Data = new WaitKdsBalancerData();
        }

        public override bool CalculateCondition()
        {
            return ((MediatorComponent)Component).WaitKdsBalancerMsgCondition();
        }

        public override void Work()
        {
            ((MediatorComponent)Component).WaitKdsBalancerMsgAction();
        }        
    }
}
