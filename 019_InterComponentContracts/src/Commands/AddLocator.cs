/*
 * Carries an add-locator command for an order. The constructor passes the order number and id to
 * the base, then rejects a negative order number or locator number before storing the locator
 * number, which cannot be changed afterwards.
 */
using System;

using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Команда добавления локатора
    /// </summary>
    public class AddLocator : OrderBasedArguments, Interfaces.IPluginCommand
    {
        /// <param name="orderNumber">Номер заказа</param>
        /// <param name="orderId">Идентификатор заказа</param>
        /// <param name="locatorNumber">Номер локатора</param>
        public AddLocator(int orderNumber, OrderId orderId, int locatorNumber)
            : base(orderNumber, orderId)
        {
            if (orderNumber < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(orderNumber));
            }
            // Zero passes both checks; only values below zero throw.
            if (locatorNumber < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(locatorNumber));
            }   
            this.LocatorNumber = locatorNumber;
        }

        /// <summary>
        /// Номер локатора
        /// </summary>
        public int LocatorNumber { get; }
    }
}
