/*
 * Immutable command to print a fiscal receipt for an order. It carries a validated payment type
 * and optional extra text, and the order number and id sit in the base class.
 */
using System;
using System.ComponentModel;
using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Распечатать фискальный чек
    /// </summary>
    public class PrintFiscalReceipt : OrderBasedArguments, IPluginCommand
    {
        public PrintFiscalReceipt(int orderNumber, OrderId orderId, PaymentTypes paymentType, string additionalData = null)
            : base(orderNumber, orderId)
        {
            if (orderId == null)
            {
                throw new ArgumentNullException(nameof(orderId));
            }
            // A PaymentTypes value cast from an integer that matches no named member throws
            // InvalidEnumArgumentException, which carries the raw integer.
            if (!Enum.IsDefined(typeof(PaymentTypes), paymentType))
            {
                throw new InvalidEnumArgumentException(nameof(paymentType), (int)paymentType, typeof(PaymentTypes));
            }

            PaymentType = paymentType;
            // Null when the caller omits it, and its content is never checked.
            AdditionalData = additionalData;
        }

        public PaymentTypes PaymentType { get; }

        public string AdditionalData { get; }
    }
}
