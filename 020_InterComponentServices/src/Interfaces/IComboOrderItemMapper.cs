/*
 * Declares a mapper that turns a product and its amount, modifier products with amounts, a size
 * string and an optional price into combo order items.
 */
using System.Collections.Generic;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Integration.Combo.Rest.Update;

namespace InterComponentServices.Interfaces
{
    public interface IComboOrderItemMapper
    {
        List<ComboOrderItem> MapToComboOrderItems(IProduct product, int productAmount,
            List<(IProduct product, int amount)> modifierList,
            string size, decimal? price);
    }
}
