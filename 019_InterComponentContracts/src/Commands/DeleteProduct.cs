using System;
using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Удалить продукт из заказа
    /// </summary>
    public class DeleteProduct : OrderItemBasedCommand, IPluginCommand
    {
        #region Constructors

        /// <summary>
        /// Команда для удаления заказанного продукта из заказа
        /// </summary>
        /// <param name="orderNumber">Номер заказа</param>
        /// <param name="orderId">Id заказа</param>
        /// <param name="orderItemId">Id позиции заказа</param>
        public DeleteProduct(int orderNumber, OrderId orderId, OrderItemId orderItemId)
            : base(orderNumber, orderId, orderItemId)
        {
            // This null check is already done by the base constructor.
            if (orderId == null)
            {
                throw new ArgumentNullException(nameof(orderId));
            }
            // This enforces what OrderItemBasedCommand leaves open.
            if (orderItemId == null)
            {
                throw new ArgumentNullException(nameof(orderItemId));
            }
        }
        #endregion
    }
}
