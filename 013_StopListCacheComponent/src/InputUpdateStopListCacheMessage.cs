/*
 * Input message for the stop-list cache component: it is ready whenever the component is idle or
 * holding an unsent result, reads no payload, and hands the update work to the component.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace StopListCacheComponent
{
    internal class InputUpdateStopListCacheMessage : InputMessage
    {
        public InputUpdateStopListCacheMessage(Component component) : base(component)
        {
            Data = new UpdateStopListCacheData();
        }

        public override bool CalculateCondition()
        {
            return ((StopListCacheComponent)Component).InputStopListCommandCondition();
        }

        public override void Read()
        {
            // Nothing to read
        }

        public override void Work()
        {
            ((StopListCacheComponent)Component).InputStopListCommandAction();
        }
    }
}
