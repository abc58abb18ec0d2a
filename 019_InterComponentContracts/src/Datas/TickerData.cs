namespace InterComponentContracts.Datas
{
    /// <summary>
    /// Данные тика таймера TIMER
    /// </summary>
    public class TickerData : ComponentBase.Data
    {
        /// <summary>
        /// Empty Copy, because a tick has no payload.
        /// </summary>
        public override void Copy(ComponentBase.Data data)
        {

        }
    }
}
