/*
 * Carries one result string, empty by default; Copy overwrites it from another ProductCacheData
 * and throws for other types.
 */
namespace InterComponentContracts.Datas
{
    /// <summary>
    /// Кеш продуктов
    /// </summary>
    public class ProductCacheData : ComponentBase.Data
    {
        public string result = string.Empty;

        public override void Copy(ComponentBase.Data data)
        {
            result = ((ProductCacheData)data).result;
        }
    }
}
