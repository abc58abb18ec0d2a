/*
 * Receives a product cache result. Read copies the data's result field into the component's
 * CacheProduct. CalculateCondition and Work call InputProductCacheResultCondition and
 * InputProductCacheResultAction on the MediatorComponent.
 */
using ComponentBase;
using InterComponentContracts.Datas;

namespace MediatorComponent.Messages
{
	internal class InputResultProductCacheMessage : InputMessage
    {
        public InputResultProductCacheMessage(Component component)
            : base(component)
        {
            Data = new ProductCacheData();
        }

        public override bool CalculateCondition()
        {
            return ((MediatorComponent)Component).InputProductCacheResultCondition();
        }

        public override void Read()
        {
	        // The cast relies on Data still holding the ProductCacheData created in the
	        // constructor.
	        var castedData = (ProductCacheData) Data;
            ((MediatorComponent)Component).CacheProduct = castedData.result;
        }

        public override void Work()
        {
            ((MediatorComponent)Component).InputProductCacheResultAction();
        }
    }
}
