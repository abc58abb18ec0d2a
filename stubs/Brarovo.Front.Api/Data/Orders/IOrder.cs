// Stand-in for the cash-register host's API: an order as the host keeps it.
using System;
using System.Collections.Generic;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Data.Organization.Sections;
using Brarovo.Front.Api.Editors.Stubs;

namespace Brarovo.Front.Api.Data.Orders
{
    public enum OrderStatus
    {
        New,
        Bill,
        Closed,
        Deleted
    }

    public partial interface IOrder : IOrderStub
    {
        int Number { get; }

        /// <summary>
        /// Grows by one with every submitted change of the order.
        /// </summary>
        int Revision { get; }

        OrderStatus Status { get; }

        DateTime OpenTime { get; }

        string Comment { get; }

        string ExternalNumber { get; }

        string OriginName { get; }

        int CookingPriority { get; }

        bool IsFiscalizedBeforePayment { get; }

        /// <summary>
        /// The id of the group order this order belongs to, if any.
        /// </summary>
        Guid? GroupOrderId { get; }

        IOrderType OrderType { get; }

        IReadOnlyList<ITable> Tables { get; }

        IReadOnlyList<IOrderItem> Items { get; }

        IReadOnlyList<IOrderCombo> Combos { get; }

        IReadOnlyList<IPaymentItem> Payments { get; }

        /// <summary>
        /// The sum to pay: items and their modifiers that are not deleted.
        /// </summary>
        decimal ResultSum { get; }

        /// <summary>
        /// Every external data value of the order by key.
        /// </summary>
        IReadOnlyDictionary<string, string> GetOrderAllExternalData();

        /// <summary>
        /// The external data value under the key, or null.
        /// </summary>
        string TryGetOrderExternalDataByKey(string key);
    }
}
