/*
 * Converts the platform's child modifiers into ChildModifierBaseDto objects, one per input and in
 * input order. The public overload projects the sequence, and the private overload fills each DTO.
 * Tag conversion goes to the injected tag mapper and is limited to the single tag group name given
 * at construction.
 */
using InterComponentContracts.Dto.Order;
using InterComponentServices.Interfaces;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.TordeNo.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace InterComponentServices.Mappers;

public class ChildModifierMapper : IChildModifierMapper
{
    private readonly IProductTagMapper productTagMapper;
    private readonly string trackableProductTag;

    /// <summary>
    /// Initializes a new instance of <see cref="ChildModifierMapper"/>.
    /// </summary>
    /// <param name="trackableProductTag">The name of the tags group containing properties for the <see cref="IChildModifier"/>.</param>
    public ChildModifierMapper(IProductTagMapper productTagMapper, string trackableProductTag)
    {
        if (trackableProductTag == null)
        {
            throw new ArgumentNullException(nameof(trackableProductTag));
        }

        if (trackableProductTag.Length == 0)
        {
            throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(trackableProductTag));
        }

        this.productTagMapper = productTagMapper ?? throw new ArgumentNullException(nameof(productTagMapper));
        this.trackableProductTag = trackableProductTag;
    }

    public List<ChildModifierBaseDto> MapToDto(IEnumerable<IChildModifier> childModifiers) =>
        childModifiers.Select(cx => this.MapToDto(cx)).ToList();

    private ChildModifierBaseDto MapToDto(IChildModifier childModifier)
    {
        const int decimalMultiplier = 100;

        // A missing, null or non-numeric fast code leaves fastCode at 0, because the parse result
        // is discarded.
        int.TryParse(childModifier.Product?.FastCode, out var fastCode);

        // Amount starts at DefaultAmount and Cost is fixed at 0. Price is stored as integer
        // hundredths and the cast truncates, so 12.345 becomes 1234. When Product is null, the
        // null-conditional chain passes null to the tag mapper and Price falls back to 0.
        return new ChildModifierBaseDto
        {
            FastCode = fastCode,
            Name = childModifier.Product?.Name,
            MaximumAmount = childModifier.MaximumAmount,
            MinimumAmount = childModifier.MinimumAmount,
            DefaultAmount = childModifier.DefaultAmount,
            Amount = childModifier.DefaultAmount,
            Article = childModifier.Product?.Number,
            Properties = this.productTagMapper
                .MapToDto(childModifier.Product?.ProductTags
                    .Where(ax => ax?.Group?.Name == this.trackableProductTag).ToList()),
            Cost = 0,
            Price = (int)((childModifier.Product?.Price ?? 0) * decimalMultiplier),
        };
    }
}
