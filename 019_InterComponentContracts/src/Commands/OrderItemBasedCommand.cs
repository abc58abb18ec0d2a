using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Общий класс для всех команд, работающих с позицией заказа
    /// </summary>
    public class OrderItemBasedCommand : OrderBasedArguments
    {
        /// <param name="orderNumber">Номер заказа</param>
        /// <param name="orderId">Id заказа</param>
        /// <param name="orderItemId">Id позиции заказа</param>
        protected OrderItemBasedCommand(int orderNumber, OrderId orderId, OrderItemId orderItemId) : base(orderNumber, orderId)
        {
            // Null is allowed here, so each derived command must check the item id itself.
            OrderItemId = orderItemId;
        }

        /// <summary>
        /// May be null for commands that do not check it, such as ChangeOrderItemSize.
        /// </summary>
        public OrderItemId OrderItemId { get; }
    }
}
