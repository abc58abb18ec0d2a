/*
 * Holds a minimum sum, which the record's built-in equality compares by value.
 */
using System;

namespace InterComponentContracts.Dto.Promo.InternalDto;

public sealed record PromoConditionDto : IEquatable<PromoConditionDto>
{
    public int MinSum { get; init; }
}
