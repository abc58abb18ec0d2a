/*
 * Pairs an order with a working copy of its applied discount amounts and a private snapshot taken
 * at construction; WasChanged reports whether the working copy differs from that snapshot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api.Data.Orders;

namespace CommandProcessorComponent
{
    public class AppliedDiscountsContext
    {
        private readonly Dictionary<Guid, decimal> initialState;

        public AppliedDiscountsContext(IOrder orderContext, Dictionary<Guid, decimal> appliedDiscounts)
        {
            OrderContext = orderContext ?? throw new ArgumentNullException(nameof(orderContext));
            AppliedDiscounts = new Dictionary<Guid, decimal>(appliedDiscounts);
            initialState = new Dictionary<Guid, decimal>(appliedDiscounts);
        }

        public IOrder OrderContext { get; }
        public Dictionary<Guid, decimal> AppliedDiscounts { get; }

        public bool WasChanged()
        {            
            // Keys and values are compared in enumeration order, so the same entries in a
            // different order count as a change.
            return !AppliedDiscounts.Keys.SequenceEqual(initialState.Keys) ||
                   !AppliedDiscounts.Values.SequenceEqual(initialState.Values);
        }
    }
}
