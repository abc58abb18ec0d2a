/*
 * Reports the end of waiting for the KdsBalancer service. Read stores IsInitializedSuccess from
 * KdsBalancerWaitResultData in IsKdsBalancerServiceAvailable. CalculateCondition and Work call
 * KdsBalancerWaitIsOverMsgCondition and ProcessKdsBalancerWaitIsOverResult on the
 * MediatorComponent.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace MediatorComponent.Messages
{
	public class KdsBalancerWaitIsOverInpMsg : InputMessage
    {
        /// <summary>
        /// Takes a plain Component, so a non-MediatorComponent argument fails with
        /// InvalidCastException at the first cast.
        /// </summary>
        public KdsBalancerWaitIsOverInpMsg(Component component)
            : base(component)
		{
			Data = new KdsBalancerWaitResultData();
        }

        public override bool CalculateCondition()
        {
            return ((MediatorComponent)Component).KdsBalancerWaitIsOverMsgCondition();
        }

        public override void Read()
        {
            var castedData = (KdsBalancerWaitResultData)Data;
            ((MediatorComponent)Component).IsKdsBalancerServiceAvailable = castedData.IsInitializedSuccess;
        }

        public override void Work()
        {
            ((MediatorComponent)Component).ProcessKdsBalancerWaitIsOverResult();
        }
    }
}
