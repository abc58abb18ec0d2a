/*
 * An order-based plugin command that stores one key-value pair and an IsPublic flag for an order.
 */
using System;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    public class SetOrderExternalData : OrderBasedArguments, Interfaces.IPluginCommand
    {
        public string Key { get; }
        public string Value { get; }
        public bool IsPublic { get; }
        public SetOrderExternalData(int orderNumber, OrderId orderId, string key, string value, bool isPublic) : base(orderNumber, orderId)
        {
            // The key must contain some non-whitespace text.
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(key));
            // Only null is refused, with ArgumentException rather than ArgumentNullException; an
            // empty or whitespace value passes.
            Value = value ?? throw new ArgumentException("Value cannot be null.", nameof(value));
            Key = key;
            IsPublic = isPublic;
        }
        
    }
}
