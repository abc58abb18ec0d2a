using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using System;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Общий класс для всех команд, работающих с заказом
    /// </summary>
    public class OrderBasedArguments
    {
        /// <param name="orderNumber">Номер заказа</param>
        /// <param name="orderId">Id заказа</param>
        protected OrderBasedArguments(int orderNumber, OrderId orderId)
        {
            // Every derived command inherits this null check, so any checks the derived classes
            // repeat are redundant.
            OrderId = orderId ?? throw new ArgumentNullException(nameof(orderId));
            // The order number is not range-checked here; zero and negative values pass.
            OrderNumber = orderNumber;
        }

        /// <summary>
        /// Номер заказа
        /// </summary>
        public int OrderNumber { get; }

        /// <summary>
        /// Идентификатор заказа
        /// </summary>
        public OrderId OrderId { get; }
    }
}
