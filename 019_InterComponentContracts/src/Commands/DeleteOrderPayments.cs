/*
 * Order-targeting command that adds no fields beyond the order number and id held by
 * OrderBasedArguments.
 */
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using InterComponentContracts.Interfaces;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Удалить все платежи/оплаты данного заказа
    /// </summary>
    public class DeleteOrderPayments : OrderBasedArguments, IPluginCommand
    {
        /// <summary>
        /// A null orderId throws in the base constructor.
        /// </summary>
        public DeleteOrderPayments(int orderNumber, OrderId orderId) : base(orderNumber, orderId)
        {
        }
    }
}
