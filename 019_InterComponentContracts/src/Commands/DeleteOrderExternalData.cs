using System;
using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Удалить внешние данные у заказа с данным ключём
    /// </summary>
    public class DeleteOrderExternalData : OrderBasedArguments, IPluginCommand
    {
        /// <summary>
        /// Ключ для удаляемых данных
        /// </summary>
        public string Key { get; }

        /// <summary>
        /// Удалить внешние данные у заказа с данным ключём
        /// </summary>
        /// <param name="orderNumber">Номер заказа</param>
        /// <param name="orderId">Id заказа</param>
        /// <param name="key">Ключ для удаляемых данных</param>
        public DeleteOrderExternalData(int orderNumber, OrderId orderId, string key) : base(orderNumber, orderId)
        {
            // Only the key is carried, and it must not be empty or whitespace.
            if (String.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(key));
            }
            Key = key;
        }
    }
}
