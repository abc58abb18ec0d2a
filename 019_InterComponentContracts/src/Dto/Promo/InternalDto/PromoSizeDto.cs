/*
 * Holds a single size string, compared by value through record equality.
 */
using System;

namespace InterComponentContracts.Dto.Promo.InternalDto;

public sealed record PromoSizeDto : IEquatable<PromoSizeDto>
{
    public string Current { get; init; }
}
