/*
 * An order-based plugin command with no fields of its own, carrying just the inherited order
 * number and OrderId.
 */
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    public class TryCancelBill : OrderBasedArguments, Interfaces.IPluginCommand
    {
        public TryCancelBill(int orderNumber, OrderId orderId) : base( orderNumber, orderId)
        {
        }
    }
}
