/*
 * Outgoing product cache update request with an UpdateProductCacheData payload that the empty
 * Write leaves untouched. CalculateCondition and Work call OutputProductCacheCommandCondition and
 * OutputProductCacheCommandAction on the MediatorComponent.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace MediatorComponent.Messages
{
	internal class OutputUpdateProductCacheMessage : OutputMessage
    {
        public OutputUpdateProductCacheMessage(Component component)
            : base(component)
        {
	        Data = new UpdateProductCacheData();
        }
        public override bool CalculateCondition()
        {
	        return ((MediatorComponent) Component).OutputProductCacheCommandCondition();
        }

        public override void Write()
        {
            
        }

        public override void Work()
        {
            ((MediatorComponent)Component).OutputProductCacheCommandAction();
        }
    }
}
