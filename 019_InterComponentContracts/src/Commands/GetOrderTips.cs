/*
 * Order-targeting command that adds no fields beyond the order number and id held by
 * OrderBasedArguments.
 */
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using InterComponentContracts.Interfaces;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Получить сумму всех чаевых в заказе
    /// </summary>
    public class GetOrderTips : OrderBasedArguments, IPluginCommand
    {
        /// <summary>
        /// A null orderId throws in the base constructor.
        /// </summary>
        public GetOrderTips(int orderNumber, OrderId orderId) : base(orderNumber, orderId)
        {
        }
    }
}
