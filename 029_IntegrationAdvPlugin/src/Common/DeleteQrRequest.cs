/*
 * JSON body sent with DeleteQr, identifying the order and the QR code.
 */
using System;

namespace Integration.AdvPlugin.Common
{
    public sealed class DeleteQrRequest
    {
        public Guid OrderId { get; set; }
        public string Qr { get; set; } = string.Empty;
    }
}
