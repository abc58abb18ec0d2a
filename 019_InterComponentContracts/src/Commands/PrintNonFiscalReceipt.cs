/*
 * A plugin command that adds no fields and carries only the order number and OrderId inherited
 * from OrderBasedArguments.
 */
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    public class PrintNonFiscalReceipt : OrderBasedArguments, Interfaces.IPluginCommand
    {
        public PrintNonFiscalReceipt(int orderNumber, OrderId orderId) : base(orderNumber, orderId)
        {
        }
    }
}
