// Stand-in for the cash-register host itself: an edit session records changes and applies them on submit.
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.Editors;
using Brarovo.Front.Api.Editors.Stubs;
using Brarovo.Front.Api.Exceptions;

namespace Brarovo.Front.Api.Host
{
    public sealed partial class EditSession : IEditSession
    {
        private readonly InMemoryHost host;
        private readonly List<Action<EditSessionResult>> changes = new List<Action<EditSessionResult>>();
        private bool submitted;

        internal EditSession(InMemoryHost host)
        {
            this.host = host;
        }

        public bool HasChanges => changes.Count > 0;

        internal void Apply(EditSessionResult result)
        {
            if (submitted) throw new InvalidOperationException("The edit session is already submitted.");
            submitted = true;
            foreach (var change in changes)
                change(result);
        }

        private void Record(Action<EditSessionResult> change)
        {
            if (submitted) throw new InvalidOperationException("The edit session is already submitted.");
            changes.Add(change);
        }

        public INewOrderStub CreateOrder()
        {
            var stub = new NewOrderStub(Guid.NewGuid());
            Record(r => r.Orders[stub.Id] = host.NewOrder(stub.Id));
            return stub;
        }

        public INewOrderGuestItemStub AddOrderGuest(string guest, IOrderStub orderStub)
        {
            var added = new OrderGuest { Id = Guid.NewGuid(), Name = guest };
            Record(r => host.OrderForChange(orderStub.Id, r).GuestList.Add(added));
            return added;
        }

        public IOrderProductItemStub AddOrderProductItem(decimal amount, IProduct product, IOrderStub order, IOrderGuestItemStub guest, IProductSize productSize = null)
        {
            if (amount <= 0) throw new ArgumentOutOfRangeException(nameof(amount));
            if ((product.Scale == null) != (productSize == null))
                throw new ExternalOperationFailedException($"Product {product.Number} needs {(product.Scale == null ? "no size" : "a size")}.");
            var stub = new ItemStub(Guid.NewGuid());
            Record(r =>
            {
                var target = host.OrderForChange(order.Id, r);
                target.ItemList.Add(new OrderProductItem
                {
                    Id = stub.Id,
                    Order = target,
                    Product = product,
                    Size = productSize,
                    Amount = amount,
                    Price = host.GetPrice(product, productSize, target.PriceCategory, DateTime.Now),
                    GuestId = guest?.Id,
                    FixedGroupModifiers = host.GetGroupModifiers(product, target.PriceCategory).Cast<GroupModifier>().ToList()
                });
            });
            return stub;
        }

        public IPaymentItemStub AddPaymentItem(decimal sum, object additionalData, IPaymentType paymentType, IOrderStub order)
        {
            if (sum < 0) throw new ArgumentOutOfRangeException(nameof(sum));
            var stub = new PaymentStub(Guid.NewGuid());
            Record(r => host.OrderForChange(order.Id, r).PaymentList.Add(new PaymentItem
            {
                Id = stub.Id, Type = paymentType, Sum = sum, Status = PaymentStatus.New, AdditionalData = additionalData
            }));
            return stub;
        }

        public void AddOrderExternalData(string key, ExternalDataItem item, IOrderStub order)
        {
            if (string.IsNullOrEmpty(key)) throw new ArgumentException("The key is empty.", nameof(key));
            Record(r => host.OrderForChange(order.Id, r, true).ExternalData[key] = item);
        }

        public void DeleteOrderExternalData(string key, IOrderStub order)
        {
            Record(r => host.OrderForChange(order.Id, r, true).ExternalData.Remove(key));
        }

        private sealed record NewOrderStub(Guid Id) : INewOrderStub;

        private sealed record ItemStub(Guid Id) : IOrderProductItemStub;

        private sealed record PaymentStub(Guid Id) : IPaymentItemStub;
    }

    public sealed partial class EditSessionResult : IEditSessionResult
    {
        /// <summary>
        /// The orders the session created or changed, by id.
        /// </summary>
        internal Dictionary<Guid, Order> Orders { get; } = new Dictionary<Guid, Order>();

        public IOrder Get(IOrderStub order) =>
            Orders.TryGetValue(order.Id, out var stored) ? stored : throw new ExternalOperationFailedException($"Order {order.Id} is not in the submitted session.");
    }
}
