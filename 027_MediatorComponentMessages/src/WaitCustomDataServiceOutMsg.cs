/*
 * Outgoing request to wait for the custom data service, with a WaitCustomDataServiceData payload
 * that no Write override fills. CalculateCondition and Work call WaitCustomDataServiceMsgCondition
 * and WaitCustomDataServiceMsgAction.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace MediatorComponent.Messages
{
	public class WaitCustomDataServiceOutMsg : OutputMessage
    {
        public WaitCustomDataServiceOutMsg(Component component)
            : base(component)
        {
			Data = new WaitCustomDataServiceData();
        }

        public override bool CalculateCondition()
        {
            return ((MediatorComponent)Component).WaitCustomDataServiceMsgCondition();
        }

        public override void Work()
        {
            ((MediatorComponent)Component).WaitCustomDataServiceMsgAction();
        }        
    }
}
