using System;
using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Изменение количества комбо, без потери оплаты комб продуктов
    /// </summary>
    public class ChangeComboAmount : OrderBasedArguments, IPluginCommand
    {
        /// <summary>
        /// id комбо
        /// </summary>
        public OrderComboId OrderComboId { get; }

        /// <summary>
        /// Количество комбо
        /// </summary>
        public int Amount { get; }

        public ChangeComboAmount(int orderNumber, OrderId orderId, OrderComboId orderComboId, int amount) : base(orderNumber, orderId)
        {
            // Zero is allowed, so a zero amount can be sent; only negative values throw.
            if (amount < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(amount));
            }

            // The range check on amount runs before the null check, so a negative amount is
            // reported even when the combo id is also null.
            OrderComboId = orderComboId ?? throw new ArgumentNullException(nameof(orderComboId));
            Amount = amount;
        }
    }
}
