using System;
using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Удалить комбо и все продукты в комбо. Если на какой-то продукт была скидка то она снимется.
    /// </summary>
    public class DeleteCombo : OrderBasedArguments, IPluginCommand
    {
        /// <summary>
        /// id комбо
        /// </summary>
        public OrderComboId OrderComboId { get; }

        public DeleteCombo(int orderNumber, OrderId orderId, OrderComboId orderComboId) : base(orderNumber, orderId)
        {
            // The id is required, but it is not checked against the order.
            OrderComboId = orderComboId ?? throw new ArgumentNullException(nameof(orderComboId));
        }
    }
}
