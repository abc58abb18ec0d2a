using System;
using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Удалить напечатанные продукты из заказа
    /// </summary>
    public class DeletePrintedOrderItems : OrderItemBasedCommand, IPluginCommand
    {
        #region Constructors

        /// <summary>
        /// Команда для удаления уже заказанного (напечатанного) продукта из заказа
        /// </summary>
        /// <param name="orderNumber">Номер заказа</param>
        /// <param name="orderId">Id заказа</param>
        /// <param name="orderItemId">Id позиции заказа</param>
        public DeletePrintedOrderItems(int orderNumber, OrderId orderId, OrderItemId orderItemId)
            : base(orderNumber, orderId, orderItemId)
        {
            // The orderId check duplicates the base constructor's.
            if (orderId == null)
            {
                throw new ArgumentNullException(nameof(orderId));
            }
            // The base class accepts a null item id, so this check is what makes it required.
            if (orderItemId == null)
            {
                throw new ArgumentNullException(nameof(orderItemId));
            }
        }
        #endregion
    }
}
