/*
 * JSON body for ApplyLoyaltyPoints; with default settings, the lower-case property names become
 * the JSON keys.
 */
using System;

namespace Integration.AdvPlugin.Common
{
    public sealed class ApplyLoyaltyPointsRequest
    {
        public Guid orderId { get; set; }

        public bool useLoyaltyPoints { get; set; }
    }
}
