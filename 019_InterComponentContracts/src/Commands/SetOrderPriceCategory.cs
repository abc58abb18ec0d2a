/*
 * An order-based plugin command that carries a price category code for the order; a null code
 * throws ArgumentNullException, while empty text is accepted.
 */
using System;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    public class SetOrderPriceCategory : OrderBasedArguments, Interfaces.IPluginCommand
    {
        public string CategoryCode { get; }
        
        public SetOrderPriceCategory(int orderNumber, OrderId orderId, string categoryCode) : base(orderNumber, orderId)
        {
            CategoryCode = categoryCode ?? throw new ArgumentNullException(nameof(categoryCode));
        }
    }
}
