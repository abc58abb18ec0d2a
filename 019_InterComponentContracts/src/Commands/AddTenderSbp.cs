/*
 * Immutable command for a fast-payment-system payment on an order. It carries a non-negative sum
 * and optional cheque data, and the base class holds the order number and id.
 */
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common;
using System;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Добавить оплату по QR-коду Системы Быстрых Платежей
    /// </summary>
    public class AddTenderSbp : OrderBasedArguments, IPluginCommand
    {
        public AddTenderSbp(int orderNumber, OrderId orderId, decimal paymentSum, string chequeData) : base(orderNumber, orderId)
        {
            // Zero passes this check; only sums below 0m, such as -0.01m, throw.
            if (paymentSum < 0m)
            {
                throw new ArgumentOutOfRangeException(nameof(paymentSum));
            }

            PaymentSum = paymentSum;
            // ChequeData is stored without any check and may be null.
            ChequeData = chequeData;
        }

        /// <summary>
        /// Сумма Платежа
        /// </summary>
        public decimal PaymentSum { get; }

        /// <summary>
        /// Кадр со штрихкодом
        /// </summary>
        public string ChequeData { get; }
    }
}
