using System;
using System.Collections.Generic;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using Brarovo.Front.Api.TordeNo.Services;
using InterComponentContracts.Dto.Order;
using NLog;
using Xunit;

namespace TordeNo.Tests.PluginServices
{
    public class OrderCacheTests
    {
        private static OrderDto Opened(TimeSpan ago) => new OrderDto { Id = Guid.NewGuid(), OpenTime = DateTime.Now - ago };

        [Fact]
        public void Cancelled_mobile_cache_drops_orders_opened_before_its_max_age()
        {
            var fresh = Opened(TimeSpan.FromMinutes(5));
            using var cache = new ExpiringOrderCacheRepository(new[] { Opened(TimeSpan.FromHours(3)), fresh }, TimeSpan.FromHours(2), LogManager.GetCurrentClassLogger());
            var counts = new List<int>();
            cache.OnOrderCountChanged.Subscribe(counts.Add);

            Assert.Equal(new[] { fresh }, cache.GetAllOrders());

            var late = Opened(TimeSpan.FromHours(2) + TimeSpan.FromMinutes(1));
            cache.AddOrUpdate(new OrderId(late.Id), late);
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
