/*
 * Output message that carries the serialized product cache. It is ready only while the component
 * waits to send, copies the component's Result into its ProductCacheData, and its work returns the
 * component to waiting.
 */
namespace ProductCacheComponent
{
    using ComponentBase;
    using InterComponentContracts.Datas;

    internal class OutputResultProductCacheMessage : OutputMessage
    {
        public OutputResultProductCacheMessage(Component component) : base(component)
        {
            Data = new ProductCacheData();
        }

        public override bool CalculateCondition()
        {
            return (Component as ProductCacheComponent).OutputProductCacheCondition();
        }

        public override void Write()
        {
            ((ProductCacheData)Data).result = (Component as ProductCacheComponent).Result;
        }

        public override void Work()
        {
            (Component as ProductCacheComponent).OutputProductCacheAction();
        }
    }
}
