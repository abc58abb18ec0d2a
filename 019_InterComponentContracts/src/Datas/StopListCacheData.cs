/*
 * Carries one result string, empty by default; Copy overwrites it from another StopListCacheData
 * and throws for other types.
 */
namespace InterComponentContracts.Datas
{
    /// <summary>
    /// Кеш стоп-листа
    /// </summary>
    public class StopListCacheData : ComponentBase.Data
    {
        public string result = string.Empty;

        public override void Copy(ComponentBase.Data data)
        {
            result = ((StopListCacheData)data).result;
        }
    }
}
