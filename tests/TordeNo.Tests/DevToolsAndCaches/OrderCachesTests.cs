using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.TordeNo;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using Brarovo.Front.Api.TordeNo.Services;
using InterComponentContracts.Dto.Order;
using NLog;
using CommandProcessorComponent;
using InterComponentServices.Interfaces;
using TordeNo.Tests.Services;
using Xunit;

namespace TordeNo.Tests.DevToolsAndCaches
{
    /// <summary>
    /// Tests in the "Host" collection never run in parallel with each other, because they share
    /// host state.
    /// </summary>
    [Collection("Host")]
    public class OrderCachesTests
    {
        /// <summary>
        /// A deleted order that carries this key with the value "true" is expected in the cancelled
        /// mobile cache.
        /// </summary>
        private const string CancelledKey = "Brarovo.Front.Api.OrderClosingPlugin.CancelledLimit";

        /// <summary>
        /// Creates and submits one order. It returns the host's copy through Get(order), so the Id
        /// is the one the caches will see.
        /// </summary>
        private static IOrder NewOrder(InMemoryHost host, ICredentials cashier, string origin, string orderType)
        {
            var session = host.CreateEditSession();
            var order = session.CreateOrder(null, null, false, null);
            session.ChangeOrderOriginName(origin, order);
            session.SetOrderType(host.GetOrderTypes().Single(t => t.Name == orderType), order);
            return host.SubmitChanges(session, cashier).Get(order);
        }

        /// <summary>
        /// Ids come back in the cache's own order. Asserts that do not fix an order sort them
        /// first.
        /// </summary>
        private static Guid[] Ids(IOrderCacheRepository cache) => cache.GetAllOrders().Select(o => o.Id).ToArray();

        [Fact]
        public void Order_caches_follow_the_hosts_saved_mobile_and_cancelled_orders()
        {
            // A fresh host keeps orders from other tests out of the exact-set asserts below.
            var (host, _) = TestHost.FreshHost();
            var settings = TestHost.Settings();
            var cashier = host.Login("1111");
            // This order is cancelled before the caches exist. The assert that follows therefore
            // shows the cancelled cache is filled from the host's existing orders when it is
            // built.
            var cancelledBefore = NewOrder(host, cashier, "MOP", "Автораздача");
            host.AddOrderExternalData(CancelledKey, new ExternalDataItem("true"), cancelledBefore, cashier);
            host.DeleteOrder(cancelledBefore, cashier);

            using var services = new PluginServices(settings, host, TestHost.Logger);
            using var caches = new OrderCaches(settings, new OrderServiceReadonlyMethods(host, settings), services.OrderMapService, host, TestHost.Logger);
            Assert.Equal(new[] { cancelledBefore.Id }, Ids(caches.CancelledMobileOrders));

            // An open unsaved mobile order is in the mobile cache; a local order is in no cache until it is saved.
            var mobile = NewOrder(host, cashier, "MOP", "Автораздача");
            var local = NewOrder(host, cashier, "Counter", "В зале");
            // A "MOP" order of type "В зале" is expected in no cache, so origin alone does not put
            // an order in the mobile cache.
            NewOrder(host, cashier, "MOP", "В зале");
            Assert.Equal(new[] { mobile.Id }, Ids(caches.MobileOrders));
            Assert.Empty(Ids(caches.SavedOrders));

            // Saved: the mobile order leaves the mobile cache, the local one (an allowed origin) enters the saved cache.
            var now = new ExternalDataItem(DateTime.Now.ToString("O"));
            host.AddOrderExternalData("SaveTime", now, mobile, cashier);
            host.AddOrderExternalData("SaveTime", now, local, cashier);
            Assert.Empty(Ids(caches.MobileOrders));
            Assert.Equal(new[] { local.Id }, Ids(caches.SavedOrders));

            // A force-finished order leaves every cache.
            host.AddOrderExternalData("IsOrderForceFinishedFlag", new ExternalDataItem("true"), local, cashier);
            Assert.Empty(Ids(caches.SavedOrders));

            // A mobile order deleted with the cancellation flag enters the cancelled cache and leaves the mobile one.
            var cancelled = NewOrder(host, cashier, "MOP", "Автораздача");
            host.AddOrderExternalData(CancelledKey, new ExternalDataItem("true"), cancelled, cashier);
            host.DeleteOrder(cancelled, cashier);
            Assert.Empty(Ids(caches.MobileOrders));
            // Both sides are sorted because the order of the cancelled cache is not part of the
            // rule.
            Assert.Equal(new[] { cancelledBefore.Id, cancelled.Id }.OrderBy(i => i), Ids(caches.CancelledMobileOrders).OrderBy(i => i));
        }

        private static OrderDto Opened(TimeSpan ago) => new OrderDto { Id = Guid.NewGuid(), OpenTime = DateTime.Now - ago };

        [Fact]
        public void Cancelled_mobile_cache_drops_orders_opened_before_its_max_age()
        {
            var fresh = Opened(TimeSpan.FromMinutes(5));
            // Max age is 2 hours. The 3-hour-old order is dropped at construction, so only fresh
            // remains.
            using var cache = new ExpiringOrderCacheRepository(new[] { Opened(TimeSpan.FromHours(3)), fresh }, TimeSpan.FromHours(2), LogManager.GetCurrentClassLogger());
            var counts = new List<int>();
            // Each published count is recorded. The list shows only changes: the second removal of
            // the same id adds nothing.
            cache.OnOrderCountChanged.Subscribe(counts.Add);

            Assert.Equal(new[] { fresh }, cache.GetAllOrders());

            // Opened 2h01m ago, just past the max age, so this order does not stay in the cache.
            var late = Opened(TimeSpan.FromHours(2) + TimeSpan.FromMinutes(1));
            cache.AddOrUpdate(new OrderId(late.Id), late);
            // `with` copies the record with number 7. The update replaces the stored entry rather
            // than adding one.
            cache.AddOrUpdate(new OrderId(fresh.Id), fresh with { OrderNumber = 7 });
            Assert.Equal(1, cache.GetOrderCount());
            Assert.Equal(7, cache.GetAllOrders()[0].OrderNumber);
            Assert.Equal(new[] { 2, 1 }, counts);

            cache.RemoveOrder(new OrderId(fresh.Id));
            cache.RemoveOrder(new OrderId(fresh.Id));
            Assert.Equal(new[] { 2, 1, 0 }, counts);
        }
    }
}
