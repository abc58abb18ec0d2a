/*
 * Holds a product number, a size and a price, compared member by member by record equality.
 */
using System;

namespace InterComponentContracts.Dto.Promo.InternalDto;

public sealed record PromoProductDto : IEquatable<PromoProductDto>
{
    public string Number { get; init; }
    public PromoSizeDto PromoSize { get; init; }
    public int Price { get; init; }
}
