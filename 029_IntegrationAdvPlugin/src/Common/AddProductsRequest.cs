/*
 * JSON body for AddItems; the defaults keep Qr and OrderItems non-null when unset.
 */
using System;

namespace Integration.AdvPlugin.Common
{
    public sealed class AddProductsRequest
    {
        public Guid OrderId { get; set; }
        public string Qr { get; set; } = string.Empty;
        public Guid[] OrderItems { get; set; } = Array.Empty<Guid>();
    }
}
