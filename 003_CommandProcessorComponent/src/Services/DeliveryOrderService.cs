/*
 * Creates, edits, pays and cancels delivery orders through the operation service, using settings
 * that the constructor checks up front. CreateDelivery builds an order with the default operator's
 * phone and guest, the delivery price category and one stub product item. It submits the order,
 * tags it with the terminal id in a second submit and marks it as the active order. The edit
 * methods only stage changes in the caller's edit session, so the caller must submit it.
 * PayDeliveryOrder and CancelNewDelivery first remove the stub item if it has been printed, then
 * pay or cancel the order and clear the active order.
 */
using System;
using System.Linq;
using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Dto.Order;
using Entities.Exceptions;
using InterComponentServices;
using NLog;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Editors;
using Brarovo.Front.Api.Editors.Stubs;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Orders;
using Entities.Models;

namespace CommandProcessorComponent.Services
{
    public class DeliveryOrderService
    {
        private readonly CashierService cashierService;
        private readonly string defaultOrderTypeName;
        private readonly string defaultProductStubCode;
        private readonly DeliveryOperatorsOptions deliveryOperatorsOptions;
        private readonly ILogger log;
        private readonly OrderMapService orderMapService;
        private readonly OrderStorageManager orderStorageManager;
        private readonly Settings settings;
        private readonly CashConfiguration cashConfiguration;
        /// <summary>
        /// Operator entry named DefaultDeliveryParameters, set once during construction;
        /// CreateDelivery takes its client phone and guest for each new order.
        /// </summary>
        private DeliveryOperator defaultOperatorData;

        /// <summary>
        /// Used for all lookups in CreateDelivery and the staging methods; PayDeliveryOrder and
        /// CancelNewDelivery read and submit through the service they are given, but the stub
        /// removal still looks up removal types here.
        /// </summary>
        private readonly IOperationService singletonOperationService;

        public DeliveryOrderService(IOperationService operationService, ILogger log, CashierService cashierService,
            OrderStorageManager orderStorageManager, Settings settings, CashConfiguration cashConfiguration, OrderMapService orderMapService)
        {
            singletonOperationService = operationService ?? throw new ArgumentNullException(nameof(operationService));
            this.log = log ?? throw new ArgumentNullException(nameof(log));
            this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
            this.orderStorageManager = orderStorageManager ?? throw new ArgumentNullException(nameof(orderStorageManager));
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.cashConfiguration = cashConfiguration ?? throw new ArgumentNullException(nameof(cashConfiguration));
            this.orderMapService =
                orderMapService ?? throw new ArgumentNullException(nameof(orderMapService));

            // A missing operator list, stub product code or pickup order type name makes
            // construction fail, before any order is built.
            if (settings.DeliveryOperatorsOptions == null || !settings.DeliveryOperatorsOptions.Operators.Any())
            {
                throw new CalvaraConfigurationException($"Could not found any {settings.DeliveryOperatorsOptions}, check settings.");
            }
            deliveryOperatorsOptions = settings.DeliveryOperatorsOptions;

            if (string.IsNullOrWhiteSpace(settings.Common.DeliveryDefaultProductStubCode))
            {
                throw new CalvaraConfigurationException($"Could not found DeliveryDefaultProductStubCode, check settings.");
            }
            defaultProductStubCode = settings.Common.DeliveryDefaultProductStubCode;

            if (string.IsNullOrWhiteSpace(settings.OrderTypeNames.DeliveryPickupName))
            {
                throw new CalvaraConfigurationException("DeliveryPickupName was null or whitespace.");
            }
            defaultOrderTypeName = settings.OrderTypeNames.DeliveryPickupName;

            // Must run after deliveryOperatorsOptions is assigned, because it searches that list.
            InitDefaultOperatorData();
        }

        private void InitDefaultOperatorData()
        {
            // SingleOrDefault throws if two operators share this name, so the default entry must
            // be unique; if it is missing, that is reported as a configuration error.
            var deliveryOperatorData = deliveryOperatorsOptions.Operators
                .SingleOrDefault(ax => ax.Name == "DefaultDeliveryParameters");

            defaultOperatorData = deliveryOperatorData ?? throw new CalvaraConfigurationException("Could not found default DefaultDeliveryParameters configuration, check in settings");
        }

        public OrderDto CreateDelivery()
        {
            // One timestamp serves as both the creation time and the base for the expected
            // completion time.
            DateTime nowDate = DateTime.Now;

            var credentials = cashierService.GetRegisteredCashierCredentials();

            var orderType =
                singletonOperationService.GetOrderTypes().SingleOrDefault(ax => ax.Name == defaultOrderTypeName);
            if (orderType == null)
            {
                throw new CalvaraConfigurationException("Could not found delivery order type by name '" + defaultOrderTypeName + "', check iikoOffice or settings.");
            }

            // Expected completion is two hours after creation, e.g. an order created at 10:00 is
            // expected at 12:00.
            DateTime threeHoursAfterCompliteTime = nowDate.AddHours(2);

            var editSession = singletonOperationService.CreateEditSession();

            // The order exists only inside this session until SubmitChanges below.
            var deliveryOrder = editSession
                .CreateDeliveryOrder(null, nowDate, defaultOperatorData.ClientPhoneNumber, null, threeHoursAfterCompliteTime, orderType);
            
            SetDeliveryPriceCategory(editSession, deliveryOrder);

            var deliveryOrderGuest = editSession.AddOrderGuest(defaultOperatorData.Guest, deliveryOrder);

            // Adds one unit of the stub product as the first item; PayDeliveryOrder and
            // CancelNewDelivery look at the first item for this code and remove it once it is
            // printed.
            InitFirstProduct(editSession, deliveryOrder, deliveryOrderGuest);

            // Get maps the session stub to the submitted order, whose Id and Number the rest of
            // the method uses.
            var submittedDeliveryOrder = singletonOperationService.SubmitChanges(editSession, credentials)
                .Get(deliveryOrder);

            log.Info("New delivery order with id: {0} and number {1} was created!", submittedDeliveryOrder.Id, submittedDeliveryOrder.Number);

            // The first session is already submitted, so a fresh one is opened; the terminal tag
            // is attached to the submitted order rather than to the stub.
            editSession = singletonOperationService.CreateEditSession();

            editSession.AddOrderExternalData("CreaterTerminalId",
                new ExternalDataItem(cashConfiguration.TerminalId.ToString(), false), submittedDeliveryOrder);

            singletonOperationService.SubmitChanges(editSession, credentials);
            // The order becomes active only after both submits; if either submit throws, no active
            // order is recorded here.
            orderStorageManager.SetActiveOrder(submittedDeliveryOrder.Id);
            return orderMapService.Create(submittedDeliveryOrder);
        }

        /// <summary>
        /// The category's Code must match the Delivery price category setting; no match throws
        /// here, and more than one match makes SingleOrDefault throw.
        /// </summary>
        private void SetDeliveryPriceCategory(IEditSession editSession, INewDeliveryOrderStub deliveryOrderStub)
        {
            var priceCategory =
                singletonOperationService.GetPriceCategories()
                    .SingleOrDefault(ax => ax.Code == settings.PriceCategories.Delivery);
            if (priceCategory == null)
            {
                throw new CalvaraConfigurationException("Could not found price category for delivery order, by name '" + settings.PriceCategories.Delivery+ ". Check in iiko office.'");
            }
            editSession.ChangePriceCategory(priceCategory, deliveryOrderStub);
        }

        private void InitFirstProduct(IEditSession editSession, INewDeliveryOrderStub deliveryOrderStub, IOrderGuestItemStub guest)
        {
            if (deliveryOrderStub == null)
            {
                throw new ArgumentNullException(nameof(deliveryOrderStub));
            }

            // Single throws unless exactly one active product has the stub code.
            var dishProduct = PluginContext.Operations.GetActiveProducts().Single(p => p.Number == defaultProductStubCode);

            // A product sold by scale gets its default size, or the first listed size when it has
            // none; a product without a scale gets null.
            var productScaleSize = dishProduct.Scale != null
                ? dishProduct.Scale.DefaultSize ?? PluginContext.Operations.GetProductScaleSizes(dishProduct.Scale)[0]
                : null;

            editSession.AddOrderProductItem(1, dishProduct, deliveryOrderStub, guest, productScaleSize);
        }

        private DeliveryOperator GetDeliveryOperatorData(string deliveryOperatorName)
        {
            // Operators are matched by exact name; a missing name throws, and a duplicate name
            // makes SingleOrDefault throw.
            var deliveryOperatorData = deliveryOperatorsOptions.Operators.SingleOrDefault(ax => ax.Name == deliveryOperatorName);
            if (deliveryOperatorData == null)
            {
                throw new CalvaraConfigurationException("Could not found operator by name '" + deliveryOperatorName + ". Check in iiko office.'");
            }
            return deliveryOperatorData;
        }

        /// <summary>
        /// Only stages changes. The phone always becomes the operator's client phone, but the
        /// origin name is set only when the order has none, so an existing origin is kept.
        /// </summary>
        public void SetDeliveryOperator(IEditSession editSession, Guid deliveryOrderGuid, string deliveryOperatorName)
        {
            var deliveryOrder = singletonOperationService.GetDeliveryOrderById(deliveryOrderGuid);

            var operatorData = GetDeliveryOperatorData(deliveryOperatorName);

            editSession.ChangeDeliveryPhone(operatorData.ClientPhoneNumber, deliveryOrder);
            if (string.IsNullOrWhiteSpace(deliveryOrder.OriginName))
            {
                editSession.ChangeOrderOriginName(operatorData.DeliveryOriginName, deliveryOrder);
            }
        }

        /// <summary>
        /// Only stages the new number; the caller must submit the session.
        /// </summary>
        public void ChangeExternalNumber(IEditSession editSession, Guid deliveryOrderGuid, string orderExternalNumber)
        {
            var deliveryOrder = singletonOperationService.GetDeliveryOrderById(deliveryOrderGuid);

            editSession.ChangeOrderExternalNumber(orderExternalNumber, deliveryOrder);
        }
        
        /// <summary>
        /// Removing the stub, adding the payment and moving the delivery time all go into one
        /// session, so one submit applies them together.
        /// </summary>
        public void PayDeliveryOrder(IOperationService scopedOperationService, Guid deliveryOrderGuid, string deliveryOperatorName)
        {
            var editSession = scopedOperationService.CreateEditSession();

            var operatorData = GetDeliveryOperatorData(deliveryOperatorName);

            var deliveryOrder = scopedOperationService.GetDeliveryOrderById(deliveryOrderGuid);
            // Only the first item is checked, because CreateDelivery puts the stub there; a stub
            // with a non-zero sum stops payment before anything is staged.
            var orderItem = deliveryOrder.Items[0] as IOrderProductItem;
            if (orderItem != null && (orderItem.Product.Number == defaultProductStubCode && orderItem.ResultSum != decimal.Zero))
            {
                throw new BusinessValidationException("Delivery order item stub sum not equal zero.", false);
            }
            DeleteDeliveryOrderItemStub(editSession, deliveryOrder);

            // The payment type must match the operator's payment type name and allow external
            // processing.
            var paymentType = scopedOperationService.GetPaymentTypes()
                .SingleOrDefault(p => p.Name == operatorData.PaymentTypeName && p.CanBeExternalProcessed);
            if (paymentType == null)
            {
                throw new CalvaraConfigurationException("Could not found delivery payment type by name '" + operatorData.PaymentTypeName + "'. Check in iiko office.");
            }

            // The amount is the order's ResultSum as read above; when the first item is the stub,
            // its sum was checked to be zero, so removing it leaves this amount unchanged.
            editSession.AddExternalPaymentItem(deliveryOrder.ResultSum, true, paymentType: paymentType, orderStub: deliveryOrder);

            // Expected delivery becomes 15 minutes after payment, e.g. an order paid at 10:00 is
            // due at 10:15.
            editSession.ChangeDeliveryExpectedDeliverTime(DateTime.Now.AddMinutes(15), deliveryOrder);

            scopedOperationService.SubmitChanges(editSession, cashierService.GetRegisteredCashierCredentials());

            // Reached only if the submit did not throw, so a failed payment leaves the active
            // order in place.
            orderStorageManager.TryDeleteActiveOrder(); 
        }
        
        public void CancelNewDelivery(IOperationService scopedOperationService, Guid deliveryOrderGuid)
        {
            if (scopedOperationService == null)
            {
                throw new ArgumentNullException(nameof(scopedOperationService));
            }

            IDeliveryOrder deliveryOrder = scopedOperationService.GetDeliveryOrderById(deliveryOrderGuid);

            // Takes whichever cancel cause the service lists first; an empty list is a
            // configuration error.
            var cancelCause = scopedOperationService.GetDeliveryCancelCauses().FirstOrDefault();
            if (cancelCause == null)
            {
                throw new CalvaraConfigurationException("Could not found cancel cause for delivery order. Check in iiko office.");
            }

            var editSession = scopedOperationService.CreateEditSession();
            
            DeleteDeliveryOrderItemStub(editSession, deliveryOrder);

            var credentials = cashierService.GetRegisteredCashierCredentials();
            // The session has changes only when the stub removal was staged; an order whose first
            // item is unprinted, already deleted or not the stub is not submitted here.
            if (editSession.HasChanges)
            {
                scopedOperationService.SubmitChanges(editSession, credentials);
            }

            // The order is read again so that the cancel acts on its state after the stub removal.
            deliveryOrder = scopedOperationService.GetDeliveryOrderById(deliveryOrderGuid);
            
            scopedOperationService.CancelNewDelivery(deliveryOrder, cancelCause, credentials: credentials);

            orderStorageManager.TryDeleteActiveOrder();
        }

        /// <summary>
        /// Removes the first item only when it has been printed, is not already deleted and is the
        /// stub product; otherwise the session is left unchanged. The removal uses the configured
        /// after-printing removal type without write-off and the configured reason.
        /// </summary>
        private void DeleteDeliveryOrderItemStub(IEditSession editSession, IDeliveryOrder deliveryOrder)
        {
            var orderRootItem = deliveryOrder.Items[0];
            if (orderRootItem.PrintTime.HasValue
                && !orderRootItem.Deleted
                && ((IOrderProductItem)orderRootItem).Product.Number == defaultProductStubCode)
            {
                var removalType = singletonOperationService.GetActiveRemovalTypes()
                    .SingleOrDefault(ax => ax.Name == settings.ItemRemovalOptions.RemovalAfterPrintingWithoutWriteOffName);

                var removalComment = settings.ItemRemovalOptions.RemovalAfterPrintingReason;

                var options = WriteoffOptions.WithoutWriteoff(removalType);
                editSession.DeletePrintedOrderItems(
                    removalComment,
                    options,
                    order: deliveryOrder,
                    orderItems: new[] { orderRootItem });
            }
        }

        /// <summary>
        ///     Change comment for existed delivery by delivery guid and new comment.
        /// </summary>
        /// <param name="editSession">Session of this editing.</param>
        /// <param name="deliveryOrderGuid">Guid of delivery.</param>
        /// <param name="newComment">New comment.</param>
        public void ChangeDeliveryComment(IEditSession editSession, Guid deliveryOrderGuid, string newComment)
        {
            var deliveryOrder = singletonOperationService.GetDeliveryOrderById(deliveryOrderGuid);

            editSession.ChangeDeliveryComment(newComment, deliveryOrder);
        }
    }
}
