using System.Collections.Generic;
using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using System;
using Brarovo.Front.Api.TordeNo.Common;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Добавить продукт по акции
    /// </summary>
    public class AddPromoProducts : OrderBasedArguments, IPluginCommand
    {
        /// <summary>
        /// orderItemIds may be empty but not null; qrCode must hold non-whitespace text.
        /// </summary>
        public AddPromoProducts(int orderNumber, OrderId orderId, List<OrderItemId> orderItemIds, string qrCode) : base(orderNumber, orderId)
        {
            if (orderId == null)
            {
                // Unreachable for null because the base constructor has already thrown on a null
                // orderId.
                throw new ArgumentNullException("orderId");
            }
            if (string.IsNullOrWhiteSpace(qrCode))
            {
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(qrCode));
            }

            // The caller's list is stored as is; per the property comment, a handler empties it on
            // success.
            OrderItemIds = orderItemIds ?? throw new ArgumentNullException("orderItemIds");
            QrCode = qrCode;
        }

        /// <summary>
        /// id позиций, к которым будет привязан промо-продукт. При успешной отработке команды массив будет пустым.
        /// </summary>
        public List<OrderItemId> OrderItemIds { get; }

        /// <summary>
        /// qr код запрошенного продукта
        /// </summary>
        public string QrCode { get; }
    }
}
