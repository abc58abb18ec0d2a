/*
 * Flattens one product and its modifiers into a list of ComboOrderItem records. The first entry is
 * the product itself with ItemType 0. Each non-null modifier follows it with ItemType 2 and a
 * ParentId set to the product entry's newly generated id.
 */
using InterComponentServices.Interfaces;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Integration.Combo.Rest.Update;
using System;
using System.Collections.Generic;
using System.Linq;

namespace InterComponentServices.Mappers;

public class ComboOrderItemMapper : IComboOrderItemMapper
{
    public List<ComboOrderItem> MapToComboOrderItems(IProduct product, int productAmount, List<(IProduct? product, int amount)> modifierList, string? size, decimal? price)
    {
        var id = Guid.NewGuid();

        var comboItems = new List<ComboOrderItem>
        {
            new()
            {
                // Sum keeps the catalogue price, while both after-discount sums use the supplied
                // price when one is given. For example, a catalogue price of 300 with a price
                // argument of 250 gives Sum 300 and SumAfterDiscount 250.
                Id = id,
                Amount = productAmount,
                ProductCategory = product.Category?.Name ?? string.Empty,
                ProductName = product.Name,
                ProductCode = product.Number,
                Sum = product.Price,
                Size = size,
                SumAfterDiscount = price ?? product.Price,
                SumAfterAllDiscounts = price ?? product.Price,
                ItemType = 0,
            }
        };

        if (modifierList.Any())
        {
            foreach (var (modifier, modifierAmount) in modifierList)
            {
                // Null modifier entries are dropped without notice. Modifiers always carry their
                // plain price and no size, and an empty list returns only the product entry.
                if (modifier != null)
                {
                    var comboModifier = new ComboOrderItem
                    {
                        Id = Guid.NewGuid(),
                        ParentId = id,
                        Amount = modifierAmount,
                        ProductCategory = modifier.Category?.Name ?? string.Empty,
                        ProductName = modifier.Name,
                        ProductCode = modifier.Number,
                        Sum = modifier.Price,
                        SumAfterDiscount = modifier.Price,
                        SumAfterAllDiscounts = modifier.Price,
                        ItemType = 2,
                    };
                    comboItems.Add(comboModifier);
                }
            }
        }

        return comboItems;
    }
}
