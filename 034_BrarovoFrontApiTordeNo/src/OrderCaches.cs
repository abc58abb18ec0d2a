using System;
using System.Collections.Generic;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Services;
using CommandProcessorComponent;
using InterComponentServices;
using InterComponentServices.Interfaces;
using NLog;

namespace Brarovo.Front.Api.TordeNo
{
    /// <summary>
    /// The order caches the command handlers and the Notifier read: saved orders, unsaved mobile orders and
    /// cancelled mobile orders (kept for the same time gap in which they are looked for). Filled from the
    /// host's orders at the start, then kept up to date from the host's order changes.
    /// </summary>
    public sealed class OrderCaches : IDisposable
    {
        private readonly ExpiringOrderCacheRepository cancelledMobileOrders;
        private readonly OrderCachePreprocessor preprocessor;

        /// <summary>
        /// Each repository is filled from the host's current orders before the preprocessor exists,
        /// and the processors then receive the repositories already filled.
        /// </summary>
        public OrderCaches(Settings settings, OrderServiceReadonlyMethods orderService, OrderMapService orderMapService, INotificationService notifications, ILogger logger)
        {
            SavedOrders = new OrderCacheRepositoryImpl(orderMapService.Create(orderService.GetSavedOrders()));
            MobileOrders = new OrderCacheRepositoryImpl(orderMapService.Create(orderService.GetMobileOrders()));
            cancelledMobileOrders = new ExpiringOrderCacheRepository(orderMapService.Create(orderService.GetCancelledMobileOrders()),
                                                                     TimeSpan.FromHours(settings.Common.LookingForAutoClosedMOPOrdersTimeGap),
                                                                     logger);
            preprocessor = new OrderCachePreprocessor(notifications,
                                                      new List<IOrderCacheProcessor>
                                                      {
                                                          new SavedOrderCacheProcessor(logger, SavedOrders, orderMapService, orderService),
                                                          new UnsavedMobileOrderCacheProcessor(logger, MobileOrders, orderMapService,
                                                                                               settings.OrderTypeNames.AutoOrderName,
                                                                                               settings.Common.MobileOrderOriginName),
                                                          new CancelledMobileOrderCacheProcessor(cancelledMobileOrders, orderMapService, orderService)
                                                      },
                                                      logger);
        }

        public IOrderCacheRepository SavedOrders { get; }

        public IOrderCacheRepository MobileOrders { get; }

        /// <summary>
        /// Exposed through the interface, while the concrete field is kept so it can be disposed.
        /// </summary>
        public IOrderCacheRepository CancelledMobileOrders => cancelledMobileOrders;

        /// <summary>
        /// The preprocessor is disposed first, so no processor is left running against a disposed
        /// cancelled-orders cache.
        /// </summary>
        public void Dispose()
        {
            preprocessor.Dispose();
            cancelledMobileOrders.Dispose();
        }
    }
}
