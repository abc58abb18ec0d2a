/*
 * An order-based plugin command carrying one key-value pair and an IsPublic flag for a kitchen
 * order. Unlike SetOrderExternalData, it refuses a blank value as well as a blank key.
 */
using System;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    public class SetKitchenOrderExternalData : OrderBasedArguments, Interfaces.IPluginCommand
    {
        public string Key { get; }
        public string Value { get; }
        public bool IsPublic { get; }

        public SetKitchenOrderExternalData(int orderNumber, OrderId orderId, string key, string value, bool isPublic)
            : base(orderNumber, orderId)
        {
            // This runs after the base constructor, so it throws only if that call let a null
            // orderId through.
            if (orderId == null)
                throw new ArgumentNullException(nameof(orderId));
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(key));
            // A whitespace-only value such as " " throws here, not just null.
            if(string.IsNullOrWhiteSpace(value))
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(value));
            Key = key;
            Value = value;
            IsPublic = isPublic;
        }
    }
}
