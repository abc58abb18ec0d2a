using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Открыть сессию редактирования
    /// </summary>
    public class CreateEditSession : OrderBasedArguments, IPluginCommand
    {
        /// <summary>
        /// Команда для открытия сессии редактирования
        /// </summary>
        /// <param name="orderNumber">Номер заказа</param>
        /// <param name="orderId">Id заказа</param>
        public CreateEditSession(int orderNumber, OrderId orderId) : base(orderNumber, orderId)
        {
        }
    }
}
