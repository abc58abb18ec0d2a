using InterComponentContracts.Dto;
using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Удалить все позиции заказа
    /// </summary>
    public class DeleteLastOrder : OrderBasedArguments, IPluginCommand
    {
        /// <summary>
        /// Команда для удаления всех позиций заказа
        /// </summary>
        /// <param name="orderNumber">Номер заказа</param>
        /// <param name="orderId">Id заказа</param>
        public DeleteLastOrder(int orderNumber, OrderId orderId) : base(orderNumber, orderId)
        {
        }
    }
}
