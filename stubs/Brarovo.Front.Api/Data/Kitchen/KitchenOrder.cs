// Stand-in for the cash-register host's API: kitchen orders (what the kitchen cooks for an order).
using System;
using System.Collections.Generic;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Data.Organization.Sections;
using Brarovo.Front.Api.Data.Security;

namespace Brarovo.Front.Api.Data.Kitchen
{
    public partial interface IKitchenOrder : IEntity
    {
        /// <summary>
        /// The order the kitchen order was made for.
        /// </summary>
        Guid OrderId { get; }

        int Number { get; }

        string OriginName { get; }

        string ExternalNumber { get; }

        IReadOnlyDictionary<string, ExternalDataItem> ExternalData { get; }
    }

    public partial interface IKitchenOrderCookingItemDto
    {
    }

    /// <summary>
    /// What a kitchen order is created from.
    /// </summary>
    public sealed class KitchenOrderDto
    {
        public KitchenOrderDto(Guid orderId, int number, IOrderType orderType, ITable table, IUser waiter, DateTime openTime,
            int guestsCount, int cookingPriority, int courseNumber, bool isTopCookingPriority, string externalNumber, string tabName,
            string originName, IKitchenOrderCookingItemDto[] items)
        {
            OrderId = orderId;
            Number = number;
            OrderType = orderType;
            Table = table;
            Waiter = waiter;
            OpenTime = openTime;
            CookingPriority = cookingPriority;
            IsTopCookingPriority = isTopCookingPriority;
            ExternalNumber = externalNumber;
            TabName = tabName;
            OriginName = originName;
            Items = items;
        }

        public Guid OrderId { get; }
        public int Number { get; }
        public IOrderType OrderType { get; }
        public ITable Table { get; }
        public IUser Waiter { get; }
        public DateTime OpenTime { get; }
        public int CookingPriority { get; }
        public bool IsTopCookingPriority { get; }
        public string ExternalNumber { get; }
        public string TabName { get; }
        public string OriginName { get; }
        public IKitchenOrderCookingItemDto[] Items { get; }
    }
}
