/*
 * Wraps a promotion from an order as an editable item with change and delete flags. PromoGroups
 * gets the DTO's groups in a new list. PromoItems holds one slot per group, each starting at -1.
 */
using System.Collections.Generic;

using InterComponentContracts.Dto.Promo.InternalDto;

namespace InterComponentContracts.Models;

public class InternalPromoItem
{
    public string Code { get; set; }
    public bool IsLoyalty { get; set; }
    public string Name { get; set; }
    public string ShortDescription { get; set; }
    public string LongDescription { get; set; }
    public List<PromoGroupDto> PromoGroups { get; set; }
    public List<int> PromoItems;
    public bool Change { get; set; }
    public bool Delete { get; set; }

    public int MinSum { get; set; }

    public InternalPromoItem(OrderPromoDto promoDto)
    {
        Code = promoDto.QrCode;
        IsLoyalty = promoDto.IsLoyalty;
        if (!string.IsNullOrEmpty(promoDto.Name))
        {
            Name = promoDto.Name;
        }
        else
        {
            Name = string.Empty;
        }

        ShortDescription = promoDto.ShortDescription;
        LongDescription = promoDto.LongDescription;

        Change = false;
        Delete = false;

        // Read from the promo's condition, so promoDto.PromoCondition must not be null.
        MinSum = promoDto.PromoCondition.MinSum;

        PromoGroups = new List<PromoGroupDto>();
        PromoItems = new List<int>();
        for (int i = 0; i < promoDto.PromoGroups.Count; i++)
        {
            PromoGroups.Add(promoDto.PromoGroups[i]);
            // One -1 per group keeps PromoItems and PromoGroups the same length and matched by
            // index; three groups give [-1, -1, -1].
            PromoItems.Add(-1);
        }
    }
}
