/*
 * Wraps routine calls on the operation service: reading the cash register session status, opening
 * the cash drawer, listing a product's allowed sizes, looking up a discount type by name,
 * searching closed orders by number, and stamping an order with a lock time. The two cash register
 * helpers use only the first point of sale of the host terminal. Both catch every exception and
 * log it, so callers get null or nothing instead of an error. The order searches call
 * GetPastOrders first and then filter the returned list in memory by order number.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Entities.Exceptions;
using InterComponentServices.Interfaces;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Device.Tasks;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Extensions;
using Brarovo.Front.Api.TordeNo.Common;

namespace InterComponentServices
{
    public static class OperationServiceExtensions
    {
        /// <summary>
        /// Returns the session status of the first register, or null on any failure. The
        /// configuration exception thrown when no register is found is caught by the same catch
        /// below, so a missing register also ends as a warning and a null result.
        /// </summary>
        public static int? TryGetCashRegisterStatus(this IOperationService operationService, ICredentials credentials, NLog.ILogger logger)
        {
            // The debug scope times the whole call, including the failure path.
            using (logger.DebugScopeDuration("TryGetCashRegisterStatus"))
            {
                try
                {
                    var cashRegister = operationService.GetHostTerminalPointsOfSale().FirstOrDefault()?.CashRegister;
                    if(cashRegister == null) throw new CalvaraConfigurationException("Could not found cash register. Check iikoOffice.");
                    // Only these four fields are requested. The log line and the return value read
                    // only from them.
                    var status= operationService.GetCashRegisterStatus(cashRegister, new List<CashRegisterStatusField>
                    {
                        CashRegisterStatusField.ExtendedStatus,
                        CashRegisterStatusField.Error,
                        CashRegisterStatusField.Status,
                        CashRegisterStatusField.SessionStatus
                    }, credentials);
                    logger.Debug(
                        "Cash register status: {@Status}, Extended: {@ExtendedStatus}, Error code: {@ErrorCode}",
                        status,
                        status.ExtendedStatus, status.ErrorCode);
                    return status.SessionStatus;
                }
                catch (Exception e)
                {
                    logger.Warn(e,  "Could not get cash register session status!");
                    // Every failure, including a missing register, is also sent to the monitoring
                    // logger, not just the local log.
                    CalvaraMonitoringLogger.LogCashRegisterError(e);
                    return null;
                }
            }
        }

        /// <summary>
        /// Если кассовый ящик не подключен к 
        /// ресторану или при запросе произошли
        /// какие-либо ошибки то ничего не происходит
        /// и просто пишется лог ошибки
        /// </summary>
        /// <param name="operationService"></param>
        /// <param name="cashierCredential">Employee credential performed the all actions</param>
        /// <param name="logger"></param>
        public static void TryOpenCashDrawer(this IOperationService operationService, ICredentials cashierCredential, NLog.ILogger logger)
        {
            // A missing register and a failed open are both only logged at warning level, so the
            // caller cannot tell whether the drawer opened.
            try
            {
                var cashRegister = operationService.GetHostTerminalPointsOfSale().FirstOrDefault()?.CashRegister;
                if (cashRegister != null)
                {
                    operationService.CashRegisterOpenDrawer(cashRegister, true, cashierCredential);
                }
                else
                {
                    logger.Warn("Could not found cash register.");
                }
            }
            catch (Exception e)
            {
                // The lambda builds the message only when warning output is enabled. ToString
                // includes the exception type and stack trace.
                logger.Warn(() => e.ToString());
            }
        }

        /// <summary>
        /// Returns null when the product has no scale, which is distinct from an empty list.
        /// Otherwise it returns the scale's sizes minus the sizes disabled for this product. Except
        /// also drops duplicate sizes under their default equality.
        /// </summary>
        public static IReadOnlyList<IProductSize> FindAvailableSizes(this IOperationService operationService,
            IProduct product)
        {
            if (null == operationService) throw new ArgumentNullException("operationService");
            if (null == product.Scale) return null;
            var allSizes = operationService.GetProductScaleSizes(product.Scale);
            var banedSizes = operationService.GetDisabledSizesByProduct(product);
            return allSizes
                .Except(banedSizes)
                .ToList();
        }

        /// <summary>
        /// A match must have this name and also allow both selective application and a flexible
        /// sum. If more than one type matches, SingleOrDefault throws InvalidOperationException. If
        /// none matches, a configuration exception is thrown.
        /// </summary>
        public static IDiscountType GetDiscountTypeByName(this IOperationService operationService, string discountTypeName)
        {
            if (string.IsNullOrWhiteSpace(discountTypeName))
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(discountTypeName));

            var discountType =
                operationService.GetDiscountTypes().SingleOrDefault(d => d.Name == discountTypeName
                                                                         && d.CanApplySelectively // Только БОЛЬШИЕ скидки.
                                                                         && d.DiscountByFlexibleSum); // С возможностью ввода суммы.
            if (discountType == null)
                throw new CalvaraConfigurationException($"Could not found discount type by name : '{discountTypeName}'");

            return discountType;
        }

        /// <summary>
        /// int.Parse throws on text that is not a plain integer, before any service call is made.
        /// The parsed number goes to the service, and the text is then used as a suffix filter on
        /// each order number. Example: with "45", orders 145 and 2045 are kept but 4500 is not.
        /// With "045", the service receives 45, yet the filter keeps 1045 and drops 45.
        /// </summary>
        public static IReadOnlyCollection<PastOrder> FindPastOrdersByPartialOrderNumber(this IOperationService operationService,
            string orderNumberPartial,
            DateTime? minCloseTime = null,
            DateTime? maxCloseTime = null,
            NLog.ILogger logger = null)
        {
            logger?.TraceMethodStart();
            logger?.Trace(
                "Before call GetPastOrders. Call args: OrderNumber {@OrderNumberPartial}, MinCloseTime {@MinCloseTime}, MaxCloseTime, {@MaxCloseTime}",
                orderNumberPartial,
                minCloseTime,
                maxCloseTime);

            // The stopwatch only feeds the trace line below. It does not affect the result.
            var stopwatch = Stopwatch.StartNew();
            var pastOrders = operationService
                .GetPastOrders(int.Parse(orderNumberPartial), minCloseTime, maxCloseTime, true);
            stopwatch.Stop();

            logger?.Trace(
                "After call GetPastOrders. OrdersCount: {@OrdersCount}. Elapsed: {@CallTime} in ms.",
                pastOrders.Count, stopwatch.Elapsed);

            var filteredPastOrders = pastOrders
                .Where(o => o.Number.ToString().EndsWith(orderNumberPartial))
                .ToList();

            logger?.Trace("After filter past orders count {@OrdersCount}.", filteredPastOrders.Count);
            logger?.TraceMethodEnd();
            return filteredPastOrders;
        }

        /// <summary>
        /// Passes false where the partial search passes true, then keeps only orders whose number
        /// is exactly equal.
        /// </summary>
        public static IReadOnlyCollection<PastOrder> FindPastOrdersByOrderNumber(this IOperationService operationService,
            int orderNumber, DateTime? minCloseTime = null, DateTime? maxCloseTime = null)
        {
            return operationService
                .GetPastOrders(orderNumber, minCloseTime, maxCloseTime, false)
                .Where(x => x.Number == orderNumber)
                .ToList();
        }

        public static void LockOrder(this IOperationService operationService, IOrder order, ICredentials cashierCredentials)
        {
            // The current local time is written in the round-trip "O" format, so the stored text
            // keeps the full time and its offset.
            var item = new Brarovo.Front.Api.Data.Common.ExternalDataItem(DateTime.Now.ToString("O"), false);
            operationService.AddOrderExternalData("OrderLockTime", item, order, cashierCredentials);
        }
    }
}
