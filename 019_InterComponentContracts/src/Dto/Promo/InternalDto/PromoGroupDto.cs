/*
 * Groups promo products and makes equality depend on the list's contents through
 * ListSequenceEqual, rather than on the list reference that record equality would compare.
 */
using System;
using System.Collections.Generic;

namespace InterComponentContracts.Dto.Promo.InternalDto;

public sealed record PromoGroupDto : IEquatable<PromoGroupDto>
{
    public List<PromoProductDto> PromoProducts { get; init; }

    public bool Equals(PromoGroupDto other)
    {
        if (other is null)
        {
            return false;
        }

        if (ReferenceEquals(this, other))
        {
            return true;
        }

        return PromoProducts.ListSequenceEqual(other.PromoProducts);
    }

    public override int GetHashCode()
    {
        // A null list hashes to 0.
        return PromoProducts != null
            ? PromoProducts.GetListHashCode()
            : 0;
    }
}
