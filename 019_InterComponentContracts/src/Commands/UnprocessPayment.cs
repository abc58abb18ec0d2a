/*
 * An order-based plugin command that adds nothing to its base; the order number and OrderId
 * identify the order concerned.
 */
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    public class UnprocessPayment : OrderBasedArguments, Interfaces.IPluginCommand
    {

        public UnprocessPayment(int orderNumber, OrderId orderId) : base( orderNumber, orderId)
        {
            
        }
    }
}
