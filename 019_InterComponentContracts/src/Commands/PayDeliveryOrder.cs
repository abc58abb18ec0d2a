using System;
using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Оплатить доставку и перевести заказ в закрытый
    /// </summary>
    public class PayDeliveryOrder : OrderBasedArguments, IPluginCommand
    {
        #region Constructors

        /// <param name="orderNumber">Номер заказа</param>
        /// <param name="orderId">Id заказа</param>
        /// <param name="deliveryOperatorName">Имя оператора доставки</param>
        public PayDeliveryOrder(int orderNumber, OrderId orderId, string deliveryOperatorName)
            : base(orderNumber, orderId)
        {
            // The operator name must not be empty or whitespace.
            if (String.IsNullOrWhiteSpace(deliveryOperatorName))
            {
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(deliveryOperatorName));
            }

            DeliveryOperatorName = deliveryOperatorName;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Имя оператора доставки
        /// </summary>
        public string DeliveryOperatorName { get; }

        #endregion
    }
}
