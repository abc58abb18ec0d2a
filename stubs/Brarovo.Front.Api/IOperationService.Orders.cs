// Stand-in for the cash-register host's API: orders, edit sessions, order history.
using System;
using System.Collections.Generic;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Editors;

namespace Brarovo.Front.Api
{
    public partial interface IOperationService
    {
        IEditSession CreateEditSession();

        /// <summary>
        /// Applies the session's changes on behalf of the logged-in user.
        /// </summary>
        IEditSessionResult SubmitChanges(IEditSession editSession, ICredentials credentials);

        /// <summary>
        /// Throws when there is no such order.
        /// </summary>
        IOrder GetOrderById(Guid orderId);

        IOrder TryGetOrderById(Guid orderId);

        /// <summary>
        /// Sets an external data value of the order at once (no edit session).
        /// </summary>
        void AddOrderExternalData(string key, ExternalDataItem item, IOrder order, ICredentials credentials);

        /// <summary>
        /// Closed orders with this number (partial: numbers ending with it; null: any), closed in the time range.
        /// </summary>
        IReadOnlyCollection<PastOrder> GetPastOrders(int? orderNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool partialNumber);
    }
}
