/*
 * JSON body for ScanQr; Qr defaults to empty rather than null.
 */
using System;

namespace Integration.AdvPlugin.Common
{
    public sealed class ScanQrRequest
    {
        public Guid OrderId { get; set; }
        public string Qr { get; set; } = string.Empty;
    }
}
