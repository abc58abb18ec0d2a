/*
 * Describes one promo and gives it value equality over all eight members. Strings and the flag are
 * compared with ==, the two lists through ListSequenceEqual, and the condition through static
 * Equals. GetHashCode combines the same members in the same order.
 */
using System;
using System.Collections.Generic;

namespace InterComponentContracts.Dto.Promo.InternalDto;

public sealed record OrderPromoDto : IEquatable<OrderPromoDto>
{
    public string QrCode { get; init; }
    public bool IsLoyalty { get; init; }
    public string Name { get; init; }
    public string ShortDescription { get; init; }
    public string LongDescription { get; init; }
    public List<string> PromoItemsGuids { get; init; }
    public List<PromoGroupDto> PromoGroups { get; init; }
    public PromoConditionDto PromoCondition { get; init; }

    public bool Equals(OrderPromoDto other)
    {
        if (other is null)
        {
            return false;
        }

        if (ReferenceEquals(this, other))
        {
            return true;
        }

        // The static Equals counts two null conditions as equal and a single null as unequal.
        // Otherwise it defers to PromoConditionDto's record equality, which compares MinSum.
        return QrCode == other.QrCode &&
            IsLoyalty == other.IsLoyalty &&
            Name == other.Name &&
            ShortDescription == other.ShortDescription &&
            LongDescription == other.LongDescription &&
            PromoItemsGuids.ListSequenceEqual(other.PromoItemsGuids) &&
            PromoGroups.ListSequenceEqual(other.PromoGroups) &&
            Equals(PromoCondition, other.PromoCondition);
    }

    public override int GetHashCode()
    {
        unchecked
        {
            // A null member adds 0. Otherwise the running hash is multiplied by 397 and XORed with
            // the next member's hash, wrapping on overflow under unchecked.
            int hashCode = (QrCode != null ? QrCode.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ IsLoyalty.GetHashCode();
            hashCode = (hashCode * 397) ^ (Name != null ? Name.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (ShortDescription != null ? ShortDescription.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (LongDescription != null ? LongDescription.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (PromoItemsGuids != null ? PromoItemsGuids.GetListHashCode() : 0);
            hashCode = (hashCode * 397) ^ (PromoGroups != null ? PromoGroups.GetListHashCode() : 0);
            hashCode = (hashCode * 397) ^ (PromoCondition != null ? PromoCondition.GetHashCode() : 0);
            return hashCode;
        }
    }
}
