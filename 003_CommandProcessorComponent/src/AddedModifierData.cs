/*
 * Carries one modifier added to an order item: the item stub, the modifier product and a total
 * amount; the constructor rejects negative counts and null references.
 */
using System;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Editors.Stubs;

namespace CommandProcessorComponent
{
    public class AddedModifierData
    {
        public readonly IOrderModifierItemStub Item;
        public readonly IProduct Modifier;
        public readonly int Amount;

        public AddedModifierData(IOrderModifierItemStub item, IProduct modifier, int modifierAmount, int orderItemAmount)
        {
            if (modifierAmount < 0)
                throw new ArgumentOutOfRangeException(nameof(modifierAmount));
            if (orderItemAmount < 0)
                throw new ArgumentOutOfRangeException(nameof(orderItemAmount));

            Item = item ?? throw new ArgumentNullException(nameof(item));
            // Total across the item: 2 per item on an item of amount 3 gives 6.
            Amount = modifierAmount * orderItemAmount;
            Modifier = modifier ?? throw new ArgumentNullException(nameof(modifier));
        }
    }
}
