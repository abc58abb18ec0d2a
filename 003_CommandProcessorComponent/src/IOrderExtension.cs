/*
 * Resolves an order item by id, first among the order's existing items and then among items
 * created in the current edit, returning an existing item as a fresh OrderItemData snapshot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Entities.Exceptions;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.Editors;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace CommandProcessorComponent
{
	public static class IOrderExtension
	{
		public static OrderItemData GetOrderItemById( this IOrder order, IReadOnlyList<OrderItemData> createdProducts, OrderItemId orderItemId )
		{
			if( createdProducts == null )
				throw new ArgumentNullException( nameof( createdProducts ) );

			// ReSharper disable once PossibleNullReferenceException
			var editedProduct = order.Items.SingleOrDefault( ax => ax.Id == orderItemId.Value ) as IOrderProductItem;
			if( editedProduct != null )
				return OrderItemData.CreateFromFixedOrderItem( editedProduct );

			var createdProduct = createdProducts.SingleOrDefault( ax => ax.Id == orderItemId.Value );
			if( createdProduct != null )
				return createdProduct;

			// Reached when neither list contains the id.
			throw new OrderItemNotFoundException( orderItemId );
		}
	}
}
