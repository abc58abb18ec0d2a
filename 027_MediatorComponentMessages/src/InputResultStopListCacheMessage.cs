/*
 * Receives a stop-list cache result. Read puts the data's result into the component's
 * CacheStopList. CalculateCondition and Work defer to InputStopListCacheResultCondition and
 * InputStopListCacheResultAction.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace MediatorComponent.Messages
{
	internal class InputResultStopListCacheMessage : InputMessage
	{
        /// <summary>
        /// The component must be a MediatorComponent, because every override casts it.
        /// </summary>
        public InputResultStopListCacheMessage(Component component)
            : base(component)
        {
            Data = new StopListCacheData();
        }

		public override bool CalculateCondition()
		{
			return ((MediatorComponent) Component).InputStopListCacheResultCondition();
		}

		public override void Read()
		{
            var castedData = (StopListCacheData)Data;
            ((MediatorComponent)Component).CacheStopList = castedData.result;
		}

		public override void Work()
		{
			((MediatorComponent) Component).InputStopListCacheResultAction();
		}
	}
}
