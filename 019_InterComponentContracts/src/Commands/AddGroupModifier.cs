using System;

using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Команда добавления группового модификатора
    /// </summary>
    public class AddGroupModifier : OrderItemBasedCommand, Interfaces.IPluginCommand
    {
        /// <param name="orderNumber">Номер заказа </param>
        /// <param name="orderId">Идентификатор заказа</param>
        /// <param name="orderItemId">Идентификатор позиции в заказе</param>
        /// <param name="modifierNumber">Код группового модификатора</param>
        /// <param name="newAmount">Новое количество продуктов для группового модификатора</param>
        /// <param name="asManager">Флаг наличия менеджерских полномочий для текущего оператора.</param>
        public AddGroupModifier(int orderNumber, OrderId orderId, OrderItemId orderItemId, string modifierNumber, int newAmount, bool asManager)
            : base(orderNumber, orderId, orderItemId)
        {
            // The null checks on ids run after the base constructor, so that constructor gets the
            // arguments before they are checked here.
            if (orderId == null)
            {
                throw new ArgumentNullException(nameof(orderId));
            }
            if (orderItemId == null)
            {
                throw new ArgumentNullException(nameof(orderItemId));
            }
            // Zero is an allowed amount; only negative values are refused.
            if (newAmount < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(newAmount));
            }
            // An empty or whitespace modifier code is refused, with the shared CriticalMessages
            // text.
            if (string.IsNullOrWhiteSpace(modifierNumber))
            {
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(modifierNumber));
            }
            // ModifierNumber keeps a public setter, so unlike NewAmount and AsManager it can
            // change after construction and skip this check.
            this.ModifierNumber = modifierNumber;
            this.NewAmount = newAmount;
            this.AsManager = asManager;
        }

        /// <summary>
        /// Код группового модификатора
        /// </summary>
        public string ModifierNumber { get; set; }

        /// <summary>
        /// Новое количество продуктов для группового модификатора
        /// </summary>
        public int NewAmount { get; }

        /// <summary>
        /// Флаг наличия менеджерских полномочий для текущего оператора.
        /// </summary>
        public bool AsManager { get; }
    }
}
