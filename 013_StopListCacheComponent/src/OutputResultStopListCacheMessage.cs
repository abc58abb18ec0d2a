/*
 * Output message that publishes the serialized stop list: it is ready only while the component
 * waits to send, and Write copies the component's Result string into its data.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace StopListCacheComponent
{
    internal class OutputResultStopListCacheMessage : OutputMessage
    {
        public OutputResultStopListCacheMessage(Component component) : base(component)
        {
            Data = new StopListCacheData();
        }

        public override bool CalculateCondition()
        {
            return ((StopListCacheComponent)Component).OutputStopListCacheCondition();
        }

        public override void Write()
        {
            ((StopListCacheData)Data).result = ((StopListCacheComponent)Component).Result;
        }

        public override void Work()
        {
            ((StopListCacheComponent)Component).OutputStopListCacheAction();
        }
    }
}
