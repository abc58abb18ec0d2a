/*
 * Outgoing stop-list cache update request whose UpdateStopListCacheData payload the empty Write
 * leaves untouched. CalculateCondition and Work call OutputStopListCacheCommandCondition and
 * OutputStopListCacheCommandAction.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace MediatorComponent.Messages
{
	internal class OutputUpdateStopListCacheMessage : OutputMessage
	{
        public OutputUpdateStopListCacheMessage(Component component)
            : base(component)
        {
            Data = new UpdateStopListCacheData();
        }

        public override bool CalculateCondition()
		{
			return ((MediatorComponent)Component).OutputStopListCacheCommandCondition();
		}

		public override void Write()
		{
            
        }

		public override void Work()
		{
			((MediatorComponent)Component).OutputStopListCacheCommandAction();
		}
	}
}
