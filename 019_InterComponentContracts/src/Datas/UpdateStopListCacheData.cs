namespace InterComponentContracts.Datas
{
    /// <summary>
    /// Обновить кеш стоп-листа
    /// </summary>
    public class UpdateStopListCacheData : ComponentBase.Data
    {
        /// <summary>
        /// Empty Copy, because the update request has no payload.
        /// </summary>
        public override void Copy(ComponentBase.Data data)
        {

        }
    }
}
