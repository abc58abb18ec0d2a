/*
 * Removes open orders that this terminal created and that were left hanging. TryDeleteHungOrders
 * first passes every listed order through a chain of skip rules and collects the ones that remain.
 * Only after that does it delete each one through DeleteOrder: cancel the bill, remove printed
 * items and payments, then delete or cancel the order. Each step reloads the order by id, because
 * the step before it may have changed it. A failure on one order is logged and the loop goes on,
 * and any other failure is logged and swallowed.
 */
namespace CommandProcessorComponent.Services
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Entities.Enums;
    using Entities.Models;
    using InterComponentServices;
    using NLog;
    using Brarovo.Front.Api;
    using Brarovo.Front.Api.Data.Brd;
    using Brarovo.Front.Api.Data.Orders;
    using Brarovo.Front.Api.Data.Security;
    using Brarovo.Front.Api.Editors;
    using Brarovo.Front.Api.TordeNo.Common;
    using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
    using Entities.Exceptions;

    public class HungOrdersService
    {
        private readonly ILogger log;
        private readonly CashConfiguration cashConfiguration;
        private readonly IRemovalType removalType;
        private readonly IDeliveryCancelCause deliveryCancelCause;
        private readonly string mobileOrderOriginName;
        private readonly string autoOrderName;
        private readonly OrderMapService orderMapService;
        private readonly OrderStorageManager orderStorageManager;
        /// <summary>
        /// Only deliveries in one of these statuses, and with no payments, can be deleted.
        /// </summary>
        private readonly DeliveryStatus[] deliveryDeletableStatus = { DeliveryStatus.New, DeliveryStatus.WaitCooking, DeliveryStatus.Ready, DeliveryStatus.Cooking };

        /// <summary>
        /// The removal type and the delivery cancel cause are found once, as the other services
        /// here do: the configured removal type, and the first cancel cause the host returns.
        /// </summary>
        public HungOrdersService(IOperationService operationService, ILogger log, CashConfiguration cashConfiguration, Settings settings, OrderMapService orderMapService, OrderStorageManager orderStorageManager)
        {
            // This service is used only to resolve the removal type and cancel cause here.
            // Deletion uses the scoped service passed to each call.
            if (operationService == null)
                throw new ArgumentNullException(nameof(operationService));
            if (settings == null)
                throw new ArgumentNullException(nameof(settings));
            this.log = log ?? throw new ArgumentNullException(nameof(log));
            this.cashConfiguration = cashConfiguration ?? throw new ArgumentNullException(nameof(cashConfiguration));
            this.orderMapService = orderMapService ?? throw new ArgumentNullException(nameof(orderMapService));
            this.orderStorageManager = orderStorageManager ?? throw new ArgumentNullException(nameof(orderStorageManager));
            this.mobileOrderOriginName = settings.Common.MobileOrderOriginName;
            this.autoOrderName = settings.OrderTypeNames.AutoOrderName;
            // Fails at construction if no active removal type has the configured name.
            this.removalType = operationService.GetActiveRemovalTypes().FirstOrDefault(ax => ax.Name == settings.ItemRemovalOptions.RemovalAfterPrintingWithoutWriteOffName)
                ?? throw new CalvaraConfigurationException($"Could not found removal type by name : '{settings.ItemRemovalOptions.RemovalAfterPrintingWithoutWriteOffName}'. Check iiko office.");
            // Takes whichever cancel cause the host lists first.
            this.deliveryCancelCause = operationService.GetDeliveryCancelCauses().FirstOrDefault()
                ?? throw new CalvaraConfigurationException("Could not found cancel cause for delivery order. Check in iiko office.");
        }

        public void TryDeleteHungOrders(IOperationService scopedOperationService, ICredentials credentials)
        {
            try
            {
                this.log.TraceMethodStart(nameof(this.TryDeleteHungOrders));
                var getMainPageOrders = scopedOperationService.GetOrders();
                var ordersToDelete = new List<IOrder>();
                // Guid.Empty stands in when no order is active, so the id check below then matches
                // no real order.
                var activeOrderId = this.orderStorageManager.FindActiveOrder()?.Id ?? Guid.Empty;
                foreach (var order in getMainPageOrders)
                {
                    // New mobile-origin orders of the auto order type are kept. Other
                    // mobile-origin orders still go through the remaining checks.
                    if (order.Status == OrderStatus.New &&
                        order.OriginName == this.mobileOrderOriginName)
                    {
                        if (order.OrderType?.Name == this.autoOrderName)
                        {
                            continue;
                        }
                    }

                    // A delivery passes only with no payments and a status in the deletable list.
                    // For example, an unpaid delivery that is Cooking passes, while a paid one is
                    // skipped whatever its status.
                    if (order is IDeliveryOrder deliveryOrder &&
                        (deliveryOrder.Payments.Any() || !this.deliveryDeletableStatus.Contains(deliveryOrder.DeliveryStatus)))
                    {
                        continue;
                    }

                    // Only orders in status New or Bill are candidates.
                    if (order.Status != OrderStatus.New && order.Status != OrderStatus.Bill)
                    {
                        continue;
                    }

                    // Compares the stored creator-terminal value as text with this terminal's id.
                    // Orders created on other terminals are left alone.
                    if (order.TryGetOrderExternalDataByKey("CreaterTerminalId") != this.cashConfiguration.TerminalId.ToString())
                    {
                        continue;
                    }

                    // Skips the order that is currently active on this terminal.
                    if (order.Id == activeOrderId)
                    {
                        continue;
                    }

                    var orderConfig = this.orderMapService.Create(order);
                    // Auto orders already in the Saved state are kept.
                    if (orderConfig.AutoOrderStatus == AutoOrderStatusTypes.Saved)
                    {
                        continue;
                    }

                    ordersToDelete.Add(order);
                }

                // Deleting starts only after the list has been fully walked, so the walk never
                // sees orders that are partly deleted.
                foreach (var orderToDelete in ordersToDelete)
                {
                    try
                    {
                        this.DeleteOrder(scopedOperationService, orderToDelete.Id, credentials);
                        this.log.Info("Order {0} has been deleted", orderToDelete.Number.ToString(CultureInfo.InvariantCulture));
                    }
                    catch (Exception ex)
                    {
                        this.log.Warn(ex, $"Some error while deleting hung order {orderToDelete.Number.ToString(CultureInfo.InvariantCulture)}.");
                    }
                }
            }
            catch (Exception e)
            {
                // Errors outside the per-order deletes, such as failures while listing or
                // filtering, end the run here and are not rethrown.
                this.log.Error(e);
            }
            finally
            {
                this.log.TraceMethodEnd(nameof(this.TryDeleteHungOrders));
            }
        }

        /// <summary>
        /// Bills are cancelled before items and payments are touched, and the order itself is
        /// removed last.
        /// </summary>
        private void DeleteOrder(IOperationService scopedOperationService, Guid orderId, ICredentials credentials)
        {
            this.CancelBillIfNeeded(scopedOperationService, orderId, credentials);
            this.DeletePrintedItemsAndPayments(scopedOperationService, orderId, credentials);
            this.DeleteOrCancelOrder(scopedOperationService, orderId, credentials);
        }

        private void CancelBillIfNeeded(IOperationService scopedOperationService, Guid orderId, ICredentials credentials)
        {
            var order = scopedOperationService.GetOrderById(orderId);
            // Only orders still in Bill status have their bill cancelled, and any other status
            // goes straight on.
            if (order.Status == OrderStatus.Bill)
            {
                scopedOperationService.CancelBill(order, credentials);
            }
        }

        private void DeleteOrCancelOrder(IOperationService scopedOperationService, Guid orderId, ICredentials credentials)
        {
            var order = scopedOperationService.GetOrderById(orderId);
            // Deliveries are cancelled with the cause found at construction, and all other orders
            // are deleted.
            if (order is IDeliveryOrder deliveryOrder)
            {
                this.log.Trace("Try to cancel delivery.");
                scopedOperationService.CancelNewDelivery(
                    deliveryOrder,
                    this.deliveryCancelCause,
                    "DeleteAllOpenOrder",
                    credentials);
            }
            else
            {
                this.log.Trace("Try to delete order.");
                scopedOperationService.DeleteOrder(order, credentials);
            }
        }

        private void DeletePrintedItemsAndPayments(IOperationService scopedOperationService,  Guid orderId, ICredentials credentials)
        {
            // A fresh edit session collects item and payment removals, and they are submitted
            // together at the end.
            var editSession = scopedOperationService.CreateEditSession();
            var order = scopedOperationService.GetOrderById(orderId);
            // Only printed items not yet deleted are removed here, with write-off set from the
            // configured removal type.
            if (order.Items.Any(ax => ax.PrintTime.HasValue && !ax.Deleted))
            {
                var writeoffOptions = WriteoffOptions.Auto(this.removalType);
                editSession.DeletePrintedOrderItems(
                    "DeleteAllOpenOrder",
                    writeoffOptions,
                    order,
                    order.Items.Where(ax => ax.PrintTime.HasValue && !ax.Deleted).ToList());
            }

            if (order.Payments.Any())
            {
                foreach (var paymentItem in order.Payments)
                {
                    this.log.Trace("Try to delete payment id {0}", paymentItem.Id.ToString());
                    // External payments and ordinary payments are removed through different
                    // session calls.
                    if (paymentItem.IsExternal)
                    {
                        editSession.DeleteExternalPaymentItem(paymentItem, order);
                    }
                    else
                    {
                        editSession.DeletePaymentItem(paymentItem, order);
                    }
                }
            }

            // Submits only when something was staged, so an order with no printed items and no
            // payments sends nothing.
            if (editSession.HasChanges)
            {
                this.log.Trace("Try to submit changes.");
                scopedOperationService.SubmitChanges(editSession, credentials);
            }
        }
    }
}
