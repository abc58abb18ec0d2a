/*
 * Carries a non-fiscal payment command for an order, holding the payment type name next to the
 * order number and id given to the base class.
 */
using System;

using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Команда совершения нефискального платежа
    /// </summary>
    public class AddNonFiscalTender : OrderBasedArguments, Interfaces.IPluginCommand
    {
        /// <param name="orderNumber">Номер заказа</param>
        /// <param name="orderId">Идентификатор заказа</param>
        /// <param name="paymentTypeName">Имя провайдера</param>
        public AddNonFiscalTender(int orderNumber, OrderId orderId, string paymentTypeName)
            : base(orderNumber, orderId)
        {
            // A null name throws, but an empty or whitespace name is accepted as is.
            this.PaymentTypeName = paymentTypeName ?? throw new ArgumentNullException(nameof(paymentTypeName));
        }

        public string PaymentTypeName { get; set; }
    }
}
