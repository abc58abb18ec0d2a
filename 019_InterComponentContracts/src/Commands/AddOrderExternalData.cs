/*
 * Describes a key/value pair to attach to an order, plus a visibility flag. The base class holds
 * the order number and id. The constructor rejects blank keys and values before it stores
 * anything, so every instance has usable text in both.
 */
using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using System;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Добавить заказу доп данные.
    /// </summary>
    public class AddOrderExternalData : OrderBasedArguments, IPluginCommand
    {
        public string Key { get; }

        public string Value { get; }
        /// <summary>
        /// false - данные будут доступны только на кассе, true - будут уже и на kds, и на mp
        /// </summary>
        public bool IsPublic { get; }

        public AddOrderExternalData(int orderNumber, OrderId orderId, string key, string value, bool isPublic) : base(orderNumber, orderId)
        {
            if (orderId == null)
            {
                throw new ArgumentNullException(nameof(orderId));
            }
            // Whitespace-only strings count as blank, so a key of "  " throws an ArgumentException
            // that names key.
            if (String.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(key));
            }
            // The value gets the same blank check as the key.
            if (String.IsNullOrWhiteSpace(value))
            {
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(value));
            }

            Key = key;
            Value = value;
            // IsPublic takes no part in validation; either flag value is accepted.
            IsPublic = isPublic;
        }
    }
}
