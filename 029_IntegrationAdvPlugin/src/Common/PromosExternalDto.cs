/*
 * Types for a promotions payload: a list of promo entries plus optional loyalty-point figures.
 * Each entry carries a QR code, order items, products and a promotion whose conditions hold a
 * minimum sale amount.
 */
using System;

namespace Integration.AdvPlugin.Common
{
    public sealed class PromosExternalDto
    {
        public PromoExternalDto[] Data { get; set; } = Array.Empty<PromoExternalDto>();
        /// <summary>
        /// Nullable values keep an absent JSON field distinct from zero or false.
        /// </summary>
        public int? LoyaltyPointsBalance { get; set; }
        public bool? CanBurnLoyaltyPoints { get; set; }
        public int? LoyaltyPointsUsed { get; set; }
        public string? LoyaltyPointsDescription { get; set; }
    }
    public sealed class PromoExternalDto
    {
        public bool Earn { get; set; }

        /// <summary>
        /// Promotion has no initializer, so it is null when missing from the payload.
        /// </summary>
        public Promotion Promotion { get; set; }

        public string[] OrderItems { get; set; } = Array.Empty<string>();
        public string Qr { get; set; } = string.Empty;

        public Product[] Products { get; set; } = Array.Empty<Product>();
    }

    public sealed class Promotion
    {
        public Languages Languages { get; set; }
        public Conditions Conditions { get; set; }
    }

    public sealed class Conditions
    {
        public SaleAmount SaleAmount { get; set; }
    }

    public sealed class SaleAmount
    {
        public decimal Minimum { get; set; }
    }

    public class Languages
    {
        public Language Language { get; set; }
    }
}
