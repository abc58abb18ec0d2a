/*
 * Keeps one active-order id per terminal and cash-register mode in the operation service's custom
 * data, under a key built once in the constructor. OrderService calls SetActiveOrder after
 * creating an order and TryDeleteActiveOrder after deleting one. FindActiveOrder reads the id
 * back, loads that order, and returns it only when its status and external data show it is still
 * pending on this terminal.
 */
using System;
using System.Linq;
using System.Diagnostics;
using InterComponentServices;
using NLog;
using Brarovo.Front.Api;
using Entities.Models;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.Data.Orders;

namespace CommandProcessorComponent.Services
{
    /// <summary>
    ///     Класс для хранения своей сущности в debit программной кассы.
    /// </summary>
    public class OrderStorageManager
    {
        private readonly IOperationService operationService;
        private readonly ILogger log;
        private readonly Settings settings;
        /// <summary>
        /// E.g. terminal id T with a cash register gives "OrderStorageManager_T_WITH_FR", so both
        /// modes on one terminal keep separate records.
        /// </summary>
        private readonly string externalStorageKey;

        public OrderStorageManager(IOperationService operationService,
            ILogger log,
            CashConfiguration cashConfiguration,
            Settings settings)
        {
            this.operationService = operationService ?? throw new ArgumentNullException(nameof(operationService));
            this.log = log ?? throw new ArgumentNullException(nameof(log));
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));

            var withWithoutFr = cashConfiguration.IsConfigWithCashRegister ? "WITH_FR" : "WITHOUT_FR";
            externalStorageKey = $"{nameof(OrderStorageManager)}_{cashConfiguration.TerminalId.ToString()}_{withWithoutFr}";
        }

        /// <summary>
        ///     Сохранить идентификатор Активного заказа
        /// </summary>
        public void SetActiveOrder(Guid orderId)
        {
            log.TraceMethodStart();
            // Overwrites any earlier id under the same key, so only the most recently created
            // order is tracked.
            operationService.TryNTimesAddOrUpdateCustomData(externalStorageKey, orderId.ToString());
            log.TraceMethodEnd();
        }

        /// <summary>
        ///     Пытаемся удалить сущность их hall.CustomDatas, после закрытия ордера.
        /// </summary>
        public void TryDeleteActiveOrder()
        {
            var sw = Stopwatch.StartNew();
            log.Trace("Try to delete order from order storage.");
            // A failed removal is only logged, not thrown, so the caller carries on.
            if (!operationService.TryNTimesRemoveCustomData(externalStorageKey))
            {
                log.Warn("Could not remove active order in custom data by key {0}", externalStorageKey);
            }

            sw.Stop();
            log.Debug("Delete active order time: {0} ms.", sw.ElapsedMilliseconds.ToString());
        }

        /// <summary>
        ///     Для поиска актвного заказа в rest api.
        /// </summary>
        public IOrder FindActiveOrder()
        {
            // Empty or whitespace data means no order is being tracked.
            var externalData = operationService.TryNTimesGetCustomData(externalStorageKey);

            if (string.IsNullOrWhiteSpace(externalData))
            {
                log.Info("Could not found last active order in custom data by key {@Key}", externalStorageKey);
                return null;
            }

            // Guid.Parse throws if the stored text is not a valid GUID.
            var orderId = Guid.Parse(externalData);

            var foundedOrder = operationService.TryGetOrderById(orderId);

            if (foundedOrder is null)
            {
                log.Warn("Could not found last active order by id {@OrderId}. Possibly deleted.", orderId);
                return null;
            }

            log.Info(
                "The last active order on this terminal is number {@OrderNumber}, id {@OrderId} and status {@OrderStatus}.",
                foundedOrder.Number, foundedOrder.Id, foundedOrder.Status);

            // Any status other than New, Bill or Closed never counts as active.
            switch (foundedOrder.Status)
            {
                case OrderStatus.New:
                case OrderStatus.Bill:
                    // An open order counts as active only while both SaveTime and
                    // IsOrderForceFinishedFlag are blank.
                    var saveTime = foundedOrder.TryGetOrderExternalDataByKey("SaveTime");
                    var forceFinishFlag = foundedOrder.TryGetOrderExternalDataByKey("IsOrderForceFinishedFlag");
                    if (!string.IsNullOrWhiteSpace(saveTime) || !string.IsNullOrWhiteSpace(forceFinishFlag))
                    {
                        return null;
                    }

                    //что бы вернуть вызов метода api.GetActiveOrder
                    return foundedOrder;
                case OrderStatus.Closed:
                    // A closed order is returned only when non-fiscal cheque printing is enabled,
                    // its receipt data has a create time and no non-fiscal print time is recorded
                    // yet, i.e. the receipt was prepared but not printed.
                    if (!settings.Common.NonFiscalChequePrintEnabled)
                    {
                        return null;
                    }

                    var printTime = foundedOrder.TryGetOrderExternalDataByKey("NonFiscalReceiptPrintTime");
                    var receiptDataCreateTime = foundedOrder.TryGetOrderExternalDataByKey("ReceiptDataCreateTimeKey");
                    if (!string.IsNullOrWhiteSpace(printTime) || string.IsNullOrWhiteSpace(receiptDataCreateTime))
                    {
                        return null;
                    }

                    return foundedOrder;
                default:
                    return null;
            }
        }
    }
}
