using System;
using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Изменить внешний (для сайта) номер заказа доставки
    /// </summary>
    public class ChangeDeliveryOrderExternalNumber : OrderBasedArguments, IPluginCommand
    {
        /// <summary>
        /// Команда для изменения внешнего (для сайта) номера заказа доставки
        /// </summary>
        /// <param name="orderNumber">Номер заказа доставки</param>
        /// <param name="orderId">Id заказа доставки</param>
        /// <param name="newOrderExternalNumber">Новый внешний номер заказа</param>
        public ChangeDeliveryOrderExternalNumber(int orderNumber, OrderId orderId, string newOrderExternalNumber) : base(orderNumber, orderId)
        {
            // Unlike the comment commands, the external number cannot be empty or whitespace, so
            // it cannot be cleared this way.
            if (String.IsNullOrWhiteSpace(newOrderExternalNumber))
            {
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(newOrderExternalNumber));
            }

            NewOrderExternalNumber = newOrderExternalNumber;
        }

        /// <summary>
        /// Новый внешнний (для сайта) номер заказа доставки
        /// </summary>
        public string NewOrderExternalNumber { get; }
    }
}
