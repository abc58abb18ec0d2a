/*
 * Input message of the product cache component. Its condition and its work both delegate to the
 * owning ProductCacheComponent, so the component's state decides when an update request is
 * accepted and the cache rebuilt.
 */
namespace ProductCacheComponent
{
    using ComponentBase;
    using InterComponentContracts.Datas;

    internal class InputUpdateProductCacheMessage : InputMessage
    {
        public InputUpdateProductCacheMessage(Component component) : base(component)
        {
            Data = new UpdateProductCacheData();
        }

        public override bool CalculateCondition()
        {
            return (Component as ProductCacheComponent).InputProductCommandCondition();
        }

        public override void Read()
        {
        }

        public override void Work()
        {
            (Component as ProductCacheComponent).InputProductCommandAction();
        }
    }
}
