namespace Integration.AdvPlugin.Common
{
    /// <summary>
    /// Reply of ApplyLoyaltyPoints as parsed from JSON; Code "error" marks a failure.
    /// </summary>
    public sealed class ApplyLoyaltyPointsResponse : IAdvResult
    {
        public string Code { get; set; }

        public string Description { get; set; }

        public int? LoyaltyPointsUsed { get; set; }
    }
}
