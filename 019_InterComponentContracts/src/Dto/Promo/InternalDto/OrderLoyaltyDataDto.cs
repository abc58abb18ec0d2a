/*
 * Holds an order's promos and loyalty point figures and compares them by value. Equals compares
 * the promo list through ListSequenceEqual and then each of the four other members. GetHashCode
 * combines the same five members.
 */
using System;
using System.Collections.Generic;

namespace InterComponentContracts.Dto.Promo.InternalDto;

public sealed record OrderLoyaltyDataDto : IEquatable<OrderLoyaltyDataDto>
{
    public OrderLoyaltyDataDto()
    {
        // Equals and GetHashCode both call list helpers on OrderPromos directly, so the list
        // starts empty rather than null.
        OrderPromos = new List<OrderPromoDto>();
    }

    public List<OrderPromoDto> OrderPromos { get; init; }
    public int? LoyaltyPointsBalance { get; init; }
    public bool CanBurnLoyaltyPoints { get; init; }
    public int? LoyaltyPointsUsed { get; init; }
    public string LoyaltyPointsDescription { get; init; }

    public bool Equals(OrderLoyaltyDataDto other)
    {
        if (other is null)
        {
            return false;
        }

        if (ReferenceEquals(this, other))
        {
            return true;
        }

        return OrderPromos.ListSequenceEqual(other.OrderPromos) &&
            LoyaltyPointsBalance == other.LoyaltyPointsBalance &&
            CanBurnLoyaltyPoints == other.CanBurnLoyaltyPoints &&
            LoyaltyPointsUsed == other.LoyaltyPointsUsed &&
            LoyaltyPointsDescription == other.LoyaltyPointsDescription;
    }

    public override int GetHashCode()
    {
        unchecked
        {
            // Each step multiplies the running value by 397 and XORs in the next member, and
            // unchecked lets the product wrap. A null int or string adds 0, and a true flag adds
            // 1.
            int result = (OrderPromos.GetListHashCode() * 397) ^ (LoyaltyPointsBalance.HasValue ? LoyaltyPointsBalance.GetHashCode() : 0);
            result = (result * 397) ^ CanBurnLoyaltyPoints.GetHashCode();
            result = (result * 397) ^ (LoyaltyPointsUsed.HasValue ? LoyaltyPointsUsed.GetHashCode() : 0);
            result = (result * 397) ^ (LoyaltyPointsDescription != null ? LoyaltyPointsDescription.GetHashCode() : 0);
            return result;
        }
    }
}
