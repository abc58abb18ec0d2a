namespace InterComponentContracts.Datas
{
    /// <summary>
    /// Обновить кеш продукта
    /// </summary>
    public class UpdateProductCacheData : ComponentBase.Data
    {
    }
}
