/*
 * Subscribes to order-change notifications on construction and fans each event out to a list of
 * cache processors. For a created or updated order it reads two flags from the order's external
 * data, force-closed and saved. It then either force-removes the order from every processor or
 * passes it to each processor's Process with the saved flag. A removed order is force-removed from
 * every processor, and other event types are only logged. Each processor call has its own
 * try/catch, and the whole handler is wrapped as well, so neither a failing processor nor any
 * other exception reaches the notification stream.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.TordeNo.Common;
using NLog;

namespace Brarovo.Front.Api.TordeNo.Services
{
    /// <summary>
    /// Препроцессор кэша мобильных заказов, который разделяет события заказа.
    /// </summary>
    public class OrderCachePreprocessor : IDisposable
    {
        private readonly ILogger log;
        private readonly List<IOrderCacheProcessor> orderCacheProcessorList;
        private readonly IDisposable subscriptions;
        private readonly Stopwatch sw = new();
        
        /// <summary>
        /// Инициализирует экземпляр класса <see cref="OrderCachePreprocessor"/>
        /// </summary>
        /// <param name="notificationService">Сервис уведомлений Api.Front.</param>
        /// <param name="orderCacheProcessorList">Процессоры кэша заказа.</param>
        /// <param name="log">Логгер.</param>
        public OrderCachePreprocessor(INotificationService notificationService, List<IOrderCacheProcessor> orderCacheProcessorList, ILogger log)
        {
            // The list is kept by reference, and processors are called in its order for each
            // event.
            this.orderCacheProcessorList = orderCacheProcessorList;
            this.log = log ?? throw new ArgumentNullException(nameof(log));
            // Subscribing last means events can arrive only after the fields above are set.
            subscriptions = notificationService.OrderChanged.Subscribe(ProcessOrder);
        }

        /// <inheritdoc />
        public void Dispose()
        {
            subscriptions?.Dispose();
        }

        private void ProcessOrder(EntityChangedEventArgs<IOrder> obj)
        {
            using var ld = log.DebugScopeDuration();
            
            try
            {
                sw.Restart();
                
                var eventType = obj.EventType;
                // Logging happens before dispatch and any failure in it is only a warning, so a
                // malformed order still reaches the processors.
                TryLogMinimalOrderDto(obj);
                switch (eventType)
                {
                    case EntityEventType.Updated:
                    case EntityEventType.Created:
                    {
                        var forceClosed = IsForceClosed(obj.Entity);
                        var isSavedOrder = IsSavedOrder(obj.Entity);
                        foreach (var cacheProcessor in orderCacheProcessorList)
                        {
                            try
                            {
                                // The force-close flag wins over the saved flag: such an order is
                                // removed even if it is still open or saved.
                                if (forceClosed)
                                {
                                    cacheProcessor.ForceRemove(obj.Entity);
                                }
                                else
                                {
                                    cacheProcessor.Process(obj.Entity, isSavedOrder);
                                }
                            }
                            catch (Exception ex)
                            {
                                log.Error(ex);
                            }
                        }

                        break;
                    }
                    case EntityEventType.Removed:
                    {
                        foreach (var processor in orderCacheProcessorList)
                        {
                            try
                            {
                                processor.ForceRemove(obj.Entity);
                            }
                            catch (Exception ex)
                            {
                                log.Error(ex);
                            }
                        }

                        break;
                    }
                }

                sw.Stop();
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }

        /// <summary>
        /// Any non-blank value under the IsOrderForceFinishedFlag key counts as force-closed. The
        /// value itself is not parsed.
        /// </summary>
        private static bool IsForceClosed(IOrder order)
        {
            return !string.IsNullOrWhiteSpace(order.TryGetOrderExternalDataByKey("IsOrderForceFinishedFlag"));
        }

        private void TryLogMinimalOrderDto(EntityChangedEventArgs<IOrder> obj)
        {
            try
            {
                var minimalOrderDto = MinimalOrderDto.CreateInstance(obj.Entity);
                log.Debug("Order changed. EventType: {@EventType} Order: {@MinimalOrderDto}.", obj.EventType, minimalOrderDto);
            }
            catch (Exception e)
            {
                log.Warn(e);
            }
        }

        /// <summary>
        /// Likewise, any non-blank SaveTime value marks the order as saved.
        /// </summary>
        private static bool IsSavedOrder(IOrder order)
        {
            return !string.IsNullOrWhiteSpace(order.TryGetOrderExternalDataByKey("SaveTime"));
        }
    }
}
