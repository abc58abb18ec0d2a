/*
 * Order-targeting command that adds no fields beyond the order number and id held by
 * OrderBasedArguments.
 */
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using InterComponentContracts.Interfaces;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Удалить все платежи привязанные к заказу
    /// </summary>
    public class DeleteAllExternalPaymentItems : OrderBasedArguments, IPluginCommand
    {
        /// <summary>
        /// A null orderId throws in the base constructor.
        /// </summary>
        public DeleteAllExternalPaymentItems(int orderNumber, OrderId orderId) : base(orderNumber, orderId)
        {
        }
    }
}
