/*
 * Pairs a tip message with product IDs. As a class rather than a record, its instances compare by
 * reference.
 */
using System;
using System.Collections.Generic;

namespace InterComponentContracts.Dto.Promo;

public sealed class OrderTipSuggestionDto
{
    public string TipMessage { get; set; }
    public List<Guid> ProductIds { get; set; }

    public OrderTipSuggestionDto()
    {
        TipMessage = string.Empty;
        ProductIds = new List<Guid>();
    }
}
