/*
 * Filters the orders returned by the injected operation service into saved auto orders, pending
 * mobile orders and recently cancelled mobile orders. The order origin and the mobile origin name
 * come from settings, and the look-back time for cancellations is fixed once in the constructor.
 * Each query reads the current order list anew.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Attributes.JetBrains;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace CommandProcessorComponent
{
	public class OrderServiceReadonlyMethods
	{
		private readonly OrderOriginTypes orderOriginType;
		private readonly Settings settings;
		private readonly IOperationService singletonOperationService;

		private readonly DateTime expireTime;

		public OrderServiceReadonlyMethods( IOperationService singletonOperationService, Settings settings )
		{
			this.singletonOperationService = singletonOperationService ?? throw new ArgumentNullException( nameof( singletonOperationService ) );
			this.settings = settings ?? throw new ArgumentNullException( nameof( settings ) );

			this.orderOriginType = this.settings.Common.OrderOrigin;
			// Computed once: with a gap of 24 and construction at 10:00, cancellations opened
			// since 10:00 the previous day count, no matter when GetCancelledMobileOrders is
			// called later.
			this.expireTime = DateTime.Now - TimeSpan.FromHours( this.settings.Common.LookingForAutoClosedMOPOrdersTimeGap );
		}

		public List<IOrder> GetSavedOrders()
		{
			// Saved orders are open New or Bill orders from an allowed origin that carry a
			// non-blank AUTO_ORDER_STATUS and no force-finished flag.
			return singletonOperationService.GetOrders( includeClosedOrders: false )
				.Where( ax =>
					(
						ax.Status == OrderStatus.New
						|| ax.Status == OrderStatus.Bill
					)
					&& this.IsFromAllowedOrigin( ax )
					&& !string.IsNullOrWhiteSpace( ax.TryGetOrderExternalDataByKey( "AUTO_ORDER_STATUS" ) )
					&& string.IsNullOrWhiteSpace(ax.TryGetOrderExternalDataByKey( "IsOrderForceFinishedFlag" )) )
				.ToList();
		}

		/// <summary>
		/// &amp;&amp; binds tighter than ||, so a local origin always passes and a mobile origin
		/// passes only when the configured origin type is Mobile.
		/// </summary>
		public bool IsFromAllowedOrigin( IOrder order ) => this.IsLocalOrigin( order ) || this.IsMobileOrigin( order ) && this.orderOriginType == OrderOriginTypes.Mobile;
		/// <summary>
		/// Compares with the enum member name, ignoring case; OrderOriginTypes.Mobile gives
		/// "Mobile".
		/// </summary>
		private bool IsLocalOrigin( IOrder order ) => string.Equals( order.OriginName, this.orderOriginType.ToString( "G" ), StringComparison.OrdinalIgnoreCase );
		private bool IsMobileOrigin( IOrder order ) => string.Equals( order.OriginName, this.settings.Common.MobileOrderOriginName, StringComparison.OrdinalIgnoreCase );

		public List<IOrder> GetMobileOrders()
		{
			var mopOrders = new List<IOrder>();
			foreach( var order in this.singletonOperationService.GetOrders( includeClosedOrders: false ).Where( order => this.IsMobileOrder( order ) && order.Status == OrderStatus.New ) )
			{
				var result = order.TryGetOrderExternalDataByKey( "AUTO_ORDER_STATUS" );
				var isOrderForceFinishedFlag = order.TryGetOrderExternalDataByKey( "IsOrderForceFinishedFlag" );
				// Pending mobile orders have neither an auto-order status nor a force-finished
				// flag.
				if( string.IsNullOrWhiteSpace( result ) && string.IsNullOrWhiteSpace(isOrderForceFinishedFlag) )
				{
					mopOrders.Add( order );
				}
			}
			return mopOrders.OrderBy( bx => bx.Number ).ToList(); // В случае нескольких заказов, показываем крайний созданный.
		}

		private bool IsMobileOrder( IOrder order )
		{
			// Exact, case-sensitive name comparison, unlike IsMobileOrigin; an order without a
			// type never matches.
			return order.OriginName == this.settings.Common.MobileOrderOriginName
				   && order.OrderType?.Name == this.settings.OrderTypeNames.AutoOrderName;
		}

		[NotNull]
		public IOrder[] GetCancelledMobileOrders() => this.singletonOperationService.GetOrders( includeClosedOrders: true ).Where( this.IsCancelledMobileOrder ).ToArray();

		public bool IsCancelledMobileOrder(IOrder o)
		{
			// Requires a deleted mobile order opened at or after expireTime whose cancelled-limit
			// value parses as true; a missing or unparsable value rejects the order.
			return this.IsMobileOrder( o )
				   && o.Status == OrderStatus.Deleted
				   && o.OpenTime >= expireTime
				   && bool.TryParse( o.TryGetOrderExternalDataByKey( "Brarovo.Front.Api.OrderClosingPlugin.CancelledLimit" ), out var value ) && value;
		}
	}
}
