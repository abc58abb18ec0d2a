/*
 * Holds an order item with its product, size, available child modifiers and added modifiers, built
 * either directly or by CreateFromFixedOrderItem copying an existing order item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Editors;
using Brarovo.Front.Api.Editors.Stubs;

namespace CommandProcessorComponent
{
	public class OrderItemData
	{
		private OrderItemData(decimal amount)
		{
			this.Amount = amount;
		}

		public OrderItemData( Guid id, IOrderCookingItemStub item, decimal amount, IProduct product, IProductSize size,
			IReadOnlyList<IChildModifierBase> groupModifiers )
		{
			// Amount must be zero or more; size may be null, but the item, product and modifier
			// list may not.
			if( amount < 0 )
				throw new ArgumentOutOfRangeException( nameof( amount ) );

			this.Id = id;
			this.Item = item ?? throw new ArgumentNullException( nameof( item ) );
			this.Product = product ?? throw new ArgumentNullException( nameof( product ) );
			this.Size = size;
			this.AvailableChildModifiers = groupModifiers ?? throw new ArgumentNullException( nameof( groupModifiers ) );

			this.Amount = amount;
			this.AddedModifiersData = new List<AddedModifierData>();
		}

		public Guid Id { get; }
		public IOrderCookingItemStub Item { get; }
		public IProduct Product { get; }
		public IProductSize Size { get; }
		public IReadOnlyList<IChildModifierBase> AvailableChildModifiers { get; }
		/// <summary>
		/// Starts empty and is filled by callers or CreateFromFixedOrderItem; the property is
		/// get-only but the list is mutable.
		/// </summary>
		public List<AddedModifierData> AddedModifiersData { get; }
		public decimal Amount { get; }
		public bool IsPrinted { get; private set; }

		public static OrderItemData CreateFromFixedOrderItem( IOrderProductItem orderItem )
		{
			// The items of all group modifiers are flattened into one list of available child
			// modifiers.
			var groupModifiers = orderItem.AvailableGroupModifiers.SelectMany( ax => ax.Items ).ToList();
			var orderItemData = new OrderItemData( orderItem.Id,
				orderItem,
				orderItem.Amount,
				orderItem.Product,
				orderItem.Size,
				groupModifiers );
			// Only non-deleted assigned modifiers are copied; their amount is cast to int, so 2.7
			// becomes 2, and the last argument is always 1.
			orderItemData.AddedModifiersData.AddRange( orderItem.AssignedModifiers.Where( ax => !ax.Deleted ).Select( bx => new AddedModifierData( bx, bx.Product, (int) bx.Amount, 1 ) ) );
			// An item counts as printed once it has a print time.
			orderItemData.IsPrinted = orderItem.PrintTime.HasValue;

			return orderItemData;
		}
	}
}
