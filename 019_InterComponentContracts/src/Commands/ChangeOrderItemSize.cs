using System;
using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Изменить размер позиции заказа
    /// </summary>
    public class ChangeOrderItemSize : OrderItemBasedCommand, IPluginCommand
    {
        #region Constructors

        /// <summary>
        /// Команда для изменения размера позиции заказа
        /// </summary>
        /// <param name="orderNumber">Номер заказа</param>
        /// <param name="orderId">Id заказа</param>
        /// <param name="orderItemId">Id позиции заказа</param>
        /// <param name="productSizeName">Имя размера продукта</param>
        /// <param name="asManager">Выполнить операцию как менеджер (без ввода PIN-кода)</param>
        public ChangeOrderItemSize(int orderNumber, OrderId orderId, OrderItemId orderItemId, string productSizeName, bool asManager)
            : base (orderNumber, orderId, orderItemId)
        {
            // orderItemId is not null-checked here, unlike in the other item commands.
            if (String.IsNullOrWhiteSpace(productSizeName))
            {
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(productSizeName));
            }
            ProductSizeName = productSizeName;
            AsManager = asManager;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Имя размера продукта
        /// </summary>
        public string ProductSizeName { get; }
        /// <summary>
        /// True skips the PIN prompt, as the constructor parameter describes.
        /// </summary>
        public bool AsManager { get; }

        #endregion
    }
}
