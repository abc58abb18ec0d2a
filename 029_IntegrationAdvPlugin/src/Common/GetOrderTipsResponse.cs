using System;
using System.Collections.Generic;

namespace Integration.AdvPlugin.Common
{
    /// <summary>
    /// Reply of GetOrderTips as parsed from JSON: the order's number in the plugin and the products it
    /// suggests adding, each suggestion with its message.
    /// </summary>
    public sealed class GetOrderTipsResponse
    {
        public string AutoNumber { get; set; } = string.Empty;

        public List<OrderTip> OrderTips { get; set; } = new List<OrderTip>();
    }

    public sealed class OrderTip
    {
        public List<Guid> ProductIds { get; set; } = new List<Guid>();

        public string TipMessage { get; set; } = string.Empty;
    }
}
