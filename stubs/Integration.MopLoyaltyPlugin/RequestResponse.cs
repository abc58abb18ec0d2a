// Stand-in for the loyalty plugin's client library: the replies of its operations.
using System;
using System.Collections.Generic;

namespace Integration.MopLoyaltyPlugin
{
    /// <summary>
    /// Reply of the QR operations; when Result is false, ErrorMessage holds the reason.
    /// </summary>
    public sealed class MopLoyaltyResult
    {
        public bool Result { get; set; }
        public string ErrorMessage { get; set; } = string.Empty;
    }
}

namespace Integration.MopLoyaltyPlugin.RequestResponse
{
    public sealed class ApplyLoyaltyPointsResponse
    {
        public string Code { get; set; }
        public string Description { get; set; }
        public int? LoyaltyPointsUsed { get; set; }
    }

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
