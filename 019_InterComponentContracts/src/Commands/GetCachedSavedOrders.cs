using InterComponentContracts.Interfaces;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Получить закешированные сохраненные заказы
    /// </summary>
    public class GetCachedSavedOrders : IPluginCommand
    {
        /// <summary>
        /// Carries no arguments.
        /// </summary>
        public GetCachedSavedOrders()
        {
        }
    }
}
