/*
 * Creates, deletes and adjusts orders through the host operation service on behalf of the
 * currently registered cashier. CreateOrder validates the cashier, may check the cash drawer,
 * builds the order in one edit session with fixed external-data entries, submits it, records its
 * id as the terminal's active order through OrderStorageManager and maps it to an OrderDto.
 * DeleteOrder runs its own rules, picks one of two delete calls from the configuration and a
 * stored skip flag, then clears that active-order record. SetOrderType and ChangeCookingPriority
 * only stage changes in a session the caller supplies and submits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Entities.Enums;
using Entities.Exceptions;
using Entities.Models;
using InterComponentContracts.Dto.Order;
using InterComponentServices;
using NLog;
using CommandProcessorComponent.ValidationRules;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Device;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Editors;
using Brarovo.Front.Api.Editors.Stubs;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.Data.Organization.Sections;

namespace CommandProcessorComponent.Services
{
    public class OrderService
    {
        /// <summary>
        /// Captured at construction and used by CreateOrder, SetOrderType and
        /// ChangeCookingPriority, whereas DeleteOrder works through the service passed to it.
        /// </summary>
        private readonly IOperationService singletonOperationService;
        /// <summary>
        /// Resolved only for the two DT cash types and null for every other type, in which case
        /// CreateOrder leaves the order type unchanged.
        /// </summary>
        private readonly IOrderType autoOrderType;
        private readonly CashierService cashierService;
        private readonly CashConfiguration configuration;
        /// <summary>
        /// Rules run in list order against the cashier credentials and their results are discarded,
        /// so a rule can only stop an operation by throwing.
        /// </summary>
        private readonly List<IValidationRule> createOrderValidationRules;
        private readonly List<IValidationRule> deleteOrderValidationRules;
        private readonly ILogger log;
        private readonly OrderMapService orderMapService;
        private readonly string orderOrigin;
        private readonly OrderStorageManager orderStorageManager;
        private readonly Settings settings;
        private readonly string terminalName;

        public OrderService(
            IOperationService operationService,
            ILogger log,
            CashConfiguration configuration,
            CashierService cashierService,
            OrderStorageManager orderStorageManager,
            Settings settings,
            OrderMapService orderMapService)
        {
            singletonOperationService = operationService ?? throw new ArgumentNullException(nameof(operationService));
            this.configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
            this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
            this.orderStorageManager = orderStorageManager ?? throw new ArgumentNullException(nameof(orderStorageManager));
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.orderMapService = orderMapService ?? throw new ArgumentNullException(nameof(orderMapService));
            this.log = log ?? throw new ArgumentNullException(nameof(log));
            createOrderValidationRules = new List<IValidationRule>();
            deleteOrderValidationRules = new List<IValidationRule>();
            // Parsed once from the configured terminal name and written into each new order's
            // ORDER_CASH_NUMBER entry.
            terminalName = TerminalNameParser.ParseTerminalNumber(configuration.TerminalName);
            // The general format gives the enum member's name, or comma-separated names for a
            // flags combination, which becomes every new order's origin name.
            orderOrigin = settings.Common.OrderOrigin.ToString("G");
            if (configuration.CashType == CashTypes.DT_WithoutCashRegister
                || configuration.CashType == CashTypes.DT_WithCashRegister)
            {
                var autoOrderTypeName = settings.OrderTypeNames.AutoOrderName;
                // SingleOrDefault throws if several order types share this name and yields null if
                // none does, which the check below turns into a configuration error at
                // construction.
                autoOrderType = singletonOperationService.GetOrderTypes()
                    .SingleOrDefault(ax => ax.Name == autoOrderTypeName);

                if (autoOrderType == null)
                {
                    throw new CalvaraConfigurationException(
                                  $"Could not find AutoOrderType by name: {autoOrderTypeName}, check settings or iikoOffice.");
                }
            }
            // Runs after every field above is assigned, because the rules it builds take the log,
            // settings and operation service.
            InitCreateValidationRules();
        }

        private void InitCreateValidationRules()
        {
            // Both create and delete need a registered cashier; only create also needs an opened
            // cash register, and only when the configuration has one.
            createOrderValidationRules.Add(new IsCashierRegistered(log));
            deleteOrderValidationRules.Add(new IsCashierRegistered(log));
            if (configuration.IsConfigWithCashRegister)
            {
                createOrderValidationRules.Add(new IsCashRegisterOpened(singletonOperationService, log, settings));
            }
        }

        /// <summary>
        /// orderInternalData is stored as-is under POS_STATE; isSkipCar adds an IsSkipCarKey entry
        /// that DeleteOrder later reads back to choose how the order is deleted.
        /// </summary>
        public OrderDto CreateOrder(string orderInternalData, bool isSkipCar = false)
        {
            var cashierCredentials = cashierService.GetRegisteredCashierCredentials();
            createOrderValidationRules.ForEach(ax => ax.Validate(cashierCredentials));

            // Runs after validation so it uses the validated credentials, and it throws on an open
            // drawer before any edit session is created.
            if (configuration.IsConfigWithCashRegister && settings.Common.CashDrawerIsOpenedCheckEnabled)
            {
                CheckCashDrawerIsClosed(singletonOperationService, cashierCredentials);
            }

            var editSession = singletonOperationService.CreateEditSession();
            // A null or empty list is still passed on to CreateOrder; the case is only logged.
            var tableList = GetAvailableTables();
            if (tableList is null || !tableList.Any())
            {
                log.Info("New order created using the default table.");
            }
            var orderStub = editSession.CreateOrder(
                    tableList,
                    printReceipt: default(bool?),
                    pickAtTable: false,
                    anonymous: null);

            editSession.AddOrderGuest(guest: null, orderStub: orderStub);
            editSession.ChangeOrderOriginName(orderOrigin, orderStub);

            // External-data values are strings, so ids and booleans go through ToString, e.g.
            // false is written as "False".
            editSession.AddOrderExternalData(
                "CreaterTerminalId",
                new ExternalDataItem(
                    configuration.TerminalId.ToString(),
                    false),
                orderStub);
            editSession.AddOrderExternalData(
                "ORDER_CASH_NUMBER",
                new ExternalDataItem(
                    terminalName,
                    false),
                orderStub);
            editSession.AddOrderExternalData(
                "ORDER_TOTAL_SCREEN",
                new ExternalDataItem(
                    false.ToString(),
                    false),
                orderStub);
            editSession.AddOrderExternalData(
                "POS_STATE",
                new ExternalDataItem(
                    orderInternalData,
                    false),
                orderStub);
            if (isSkipCar)
            {
                editSession.AddOrderExternalData(
                    "IsSkipCarKey",
                    new ExternalDataItem(
                        true.ToString(),
                        true),
                    orderStub);
            }

            if (autoOrderType != null)
            {
                editSession.SetOrderType(autoOrderType, orderStub);
            }

            // Nothing staged above reaches the order until this submit; the stub is then resolved
            // against the result to obtain the real order with its id and number.
            var editResult = singletonOperationService.SubmitChanges(editSession, cashierCredentials);

            var order = editResult.Get(orderStub);
            log.Info("Order with id: {@Id} and number {@Number} was created!", order.Id, order.Number);
            // Makes the new order the terminal's active order, which FindActiveOrder reads back
            // later.
            orderStorageManager.SetActiveOrder(order.Id);
            return orderMapService.Create(order);
        }

        /// <summary>
        ///     Проверить открыт ли для внесений денежный ящик.
        /// </summary>
        private void CheckCashDrawerIsClosed(IOperationService operationService, ICredentials credentials)
        {
            var sw = Stopwatch.StartNew();

            // Single requires exactly one point of sale on the host terminal; none or several make
            // it throw.
            var cashRegisterInfo = operationService.GetHostTerminalPointsOfSale().Single().CashRegister;
            var drawerIsOpened = operationService.CashRegisterDrawerIsOpened(cashRegisterInfo, credentials);

            sw.Stop();
            log.Debug("Cash drawer validation result : {@IsOpened} time: {@ElapsedMs} ms.", drawerIsOpened, sw.ElapsedMilliseconds);
            if (drawerIsOpened)
            {
                throw new BusinessValidationException(InternalMessage.CashDrawerOpenCloseToContinue, true);
            }
        }

        /// <summary>
        /// Credentials still come from CashierService, but the lookup and both delete calls go
        /// through the caller's scoped service.
        /// </summary>
        public void DeleteOrder(IOperationService scopedOperationService, Guid orderId)
        {
            var cashierCredentials = cashierService.GetRegisteredCashierCredentials();
            deleteOrderValidationRules.ForEach(ax => ax.Validate(cashierCredentials));
            var order = scopedOperationService.GetOrderById(orderId);

            //Если заказ уже удалён, то его удалять не будем.
            if (order.Status == OrderStatus.Deleted)
            {
                return;
            }

            // A missing or unparsable value leaves isSkipCar false; parsing ignores case, so the
            // "True" written by CreateOrder reads back as true.
            bool.TryParse(scopedOperationService.TryGetOrderExternalDataByKey(order, "IsSkipCarKey"),
                          out var isSkipCar);

            // Reads as (with register and skip) or (without register): a register configuration
            // without the skip flag takes the plain DeleteOrder branch, and any configuration
            // without a register hides items from OLAP.
            if (configuration.IsConfigWithCashRegister & isSkipCar ||
                !configuration.IsConfigWithCashRegister)
            {
                scopedOperationService.DeleteOrderAndHideItemsFromOlap(order, cashierCredentials);
            }
            else
            {
                scopedOperationService.DeleteOrder(order, cashierCredentials);
            }

            // Skipped when the order was already deleted, because of the early return above.
            orderStorageManager.TryDeleteActiveOrder();
        }

        public void SetOrderType(IEditSession editSession, Guid orderId, string orderTypeName)
        {
            if (string.IsNullOrWhiteSpace(orderTypeName))
            {
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(orderTypeName));
            }

            var order = singletonOperationService.GetOrderById(orderId);
            // Same single-match rule as the constructor: a duplicate name throws and a missing one
            // becomes a configuration error.
            var orderType = singletonOperationService.GetOrderTypes().SingleOrDefault(ax => ax.Name == orderTypeName);

            if (orderType == null)
            {
                throw new CalvaraConfigurationException($"Could not fount order type with name: {orderTypeName}");
            }

            editSession.SetOrderType(orderType, order);
        }

        public void ChangeCookingPriority(IEditSession editSession, Guid orderId, int customPriority,
            bool isTopPriority)
        {
            // Zero is accepted; only negative priorities are rejected.
            if (customPriority < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(customPriority));
            }

            var order = singletonOperationService.GetOrderById(orderId);
            editSession.ChangeCookingPriority(customPriority, isTopPriority, order);
        }

        private IReadOnlyList<ITable> GetAvailableTables()
        {
            // Keeps active tables whose section name equals the configured linked section name,
            // ignoring case.
            var availibleTables = singletonOperationService
                .GetTables(true)
                .Where(t => t.IsActive
                    && t.RestaurantSection != null
                    && string.Equals(
                        t.RestaurantSection.Name,
                        configuration.RestaurantSection.LinkedRestaurantSectionName,
                        StringComparison.OrdinalIgnoreCase))
                .ToList();

            // Distinct compares names case-sensitively, so matches such as "Hall" and "hall" count
            // as two sections and yield null; otherwise the filtered list, possibly empty, is
            // returned.
            return availibleTables.Select(t => t.RestaurantSection.Name).Distinct().Count() > 1
                ? null
                : availibleTables;
        }
    }
}
