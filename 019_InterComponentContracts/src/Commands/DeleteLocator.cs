using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Удалить делокатор доставки
    /// </summary>
    public class DeleteLocator : OrderBasedArguments, IPluginCommand
    {
        /// <summary>
        /// Команда для удаления локатора для заказа доставки
        /// </summary>
        /// <param name="orderNumber">Номер заказа доставки</param>
        /// <param name="orderId">Id заказа доставки</param>
        public DeleteLocator(int orderNumber, OrderId orderId) : base(orderNumber, orderId)
        {
        }
    }
}
