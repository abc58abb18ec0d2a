/*
 * An order-based plugin command that names a delivery operator for the order identified by its
 * number and OrderId.
 */
using System;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
    
namespace InterComponentContracts.Commands
{
    public class SetDeliveryOperator : OrderBasedArguments, Interfaces.IPluginCommand
    {
        public SetDeliveryOperator(int orderNumber, OrderId orderId, string deliveryOperatorName) : base(orderNumber, orderId)
        {
            // Null, empty or whitespace-only names are refused with ArgumentException, and an
            // accepted name is stored without trimming.
            if (string.IsNullOrWhiteSpace(deliveryOperatorName))
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(deliveryOperatorName));
            DeliveryOperatorName = deliveryOperatorName;
        }

        public string DeliveryOperatorName { get; }
    }
}
