/*
 * Immutable command carrying a QR code for the order named by the base-class arguments.
 */
using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using System;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Добавить QR заказу
    /// </summary>
    public class AddQR : OrderBasedArguments, IPluginCommand
    {
        public AddQR(int orderNumber, OrderId orderId, string qrCode) : base(orderNumber, orderId)
        {
            // Only null is rejected here; an empty or whitespace string is accepted.
            QrCode = qrCode ?? throw new ArgumentNullException("qrCode");
        }

        /// <summary>
        /// QR код
        /// </summary>
        public string QrCode { get; }
    }
}
