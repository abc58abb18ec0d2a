// Stand-in for the cash-register host's API: a set of order changes made together and submitted at once.
using System;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.Editors.Stubs;

namespace Brarovo.Front.Api.Editors
{
    /// <summary>
    /// Changes are recorded in the session and take effect only on IOperationService.SubmitChanges.
    /// </summary>
    public partial interface IEditSession
    {
        bool HasChanges { get; }

        INewOrderStub CreateOrder();

        INewOrderGuestItemStub AddOrderGuest(string guest, IOrderStub orderStub);

        IOrderProductItemStub AddOrderProductItem(decimal amount, IProduct product, IOrderStub order, IOrderGuestItemStub guest, IProductSize productSize = null);

        IPaymentItemStub AddPaymentItem(decimal sum, object additionalData, IPaymentType paymentType, IOrderStub order);

        /// <summary>
        /// Sets the value under the key (a value already there is replaced).
        /// </summary>
        void AddOrderExternalData(string key, ExternalDataItem item, IOrderStub order);

        void DeleteOrderExternalData(string key, IOrderStub order);
    }

    /// <summary>
    /// What a submitted edit session stored.
    /// </summary>
    public partial interface IEditSessionResult
    {
        IOrder Get(IOrderStub order);
    }
}
