/*
 * Wires each command handler to the services it uses and gives them to a CommandHandlerProvider as
 * a map from command name to handler. The constructor stores injected services and throws
 * ArgumentNullException for null arguments it checks. It then builds further services of its own
 * from operationService, logger, settings, configuration and a few other inputs, and both kinds
 * end up in readonly fields. Create then instantiates every handler under its string key, passing
 * each one only the fields it needs. Each Create call makes new handler objects, but they all
 * share the single set of service instances the factory holds.
 */
using System;
using System.Collections.Generic;
using CommandProcessorComponent.CommandHandlers;
using CommandProcessorComponent.Interfaces;
using CommandProcessorComponent.Services;
using Entities.Models;
using InterComponentContracts.Dto.Combo;
using InterComponentContracts.Dto.Order;
using InterComponentServices;
using InterComponentServices.Interfaces;
using Integration.KdsBalancerPlugin;
using Integration.AdvPlugin;
using Integration.TimeRecorderTd;
using NLog;
using Brarovo.Front.Api;
using Brarovo.Front.Api.LightningConfigManager.Contracts;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace CommandProcessorComponent {
  /// <summary>
  /// Holds one instance of each service for the factory's lifetime. Any state a service keeps is
  /// therefore shared by every handler given that service, across all providers that Create
  /// returns.
  /// </summary>
  public class CommandHandlerProviderFactory {
    /// <summary>
    /// Typed AdvService and built in the constructor from logger, two settings values and two
    /// InternalMessage values. Six handlers receive it: AddQR, ApplyLoyaltyPoints, GetOrderTips,
    /// CancelApplyLoyaltyPoints, DeleteQR and AddPromoProducts.
    /// </summary>
    private readonly AdvService mopLoyaltyService;
    /// <summary>
    /// Built in the constructor and shared by the AddOrUpdateOrderItemDiscount,
    /// DeletePrintedOrderItems and DeleteProduct handlers.
    /// </summary>
    private readonly AppliedDiscountsContextFactory appliedDiscountsContextFactory;
    /// <summary>
    /// Built around the same kdsBalancerService instance that the kitchen handlers use directly;
    /// only the BumpTerminal handler receives it.
    /// </summary>
    private readonly BumpTerminalService bumpTerminalService;
    /// <summary>
    /// Injected, and passed to most handlers and also to OrderService, DeliveryOrderService and
    /// PaymentService, so handlers and those services all work with one cashier service instance.
    /// </summary>
    private readonly CashierService cashierService;
    /// <summary>
    /// Built in the constructor and shared by the OpenDayFr, CloseDayFr and
    /// AutoShiftCashRegisterSession handlers.
    /// </summary>
    private readonly CashRegisterSessionService cashRegisterSessionService;
    /// <summary>
    /// Injected; only the AddTender handler receives it, alongside paymentService.
    /// </summary>
    private readonly CashSumService cashSumService;
    /// <summary>
    /// Injected; only the GetAvailableCombo handler uses it.
    /// </summary>
    private readonly ComboDataService comboDataService;
    /// <summary>
    /// Shared by the GetInitialData, StartConfigUpdate and CloseUiApplication handlers, so those
    /// three work with one instance.
    /// </summary>
    private readonly ConfigUpdateStateService configUpdateStateService;
    /// <summary>
    /// Passed to OrderService and DeliveryOrderService and to several handlers; its
    /// IsMainCashTerminal value is also read once for TimeRecorderTdService.
    /// </summary>
    private readonly CashConfiguration configuration;
    /// <summary>
    /// Built in the constructor and shared by six delivery handlers: CancelNewDelivery,
    /// ChangeDeliveryComment, ChangeDeliveryOrderExternalNumber, CreateDeliveryOrder,
    /// PayDeliveryOrder and SetDeliveryOperator.
    /// </summary>
    private readonly DeliveryOrderService deliveryOrderService;
    /// <summary>
    /// Built with a discount name read from settings once at construction, and shared by the
    /// AddOrUpdateOrderItemDiscount and StopEditSession handlers.
    /// </summary>
    private readonly HappyDiscountService happyDiscountService;
    /// <summary>
    /// Used directly by the CallKdsBalancerPlugin, GetKitchenTerminals, GetKitchenStatuses and
    /// SwitchKitchen handlers, and indirectly through bumpTerminalService.
    /// </summary>
    private readonly KdsBalancerService kdsBalancerService;
    /// <summary>
    /// Shared by the StartConfigUpdate and CloseUiApplication handlers.
    /// </summary>
    private readonly LightningConfigManagerClient lightningConfigManagerClient;
    /// <summary>
    /// Built in the constructor and shared by the AddLocator and DeleteLocator handlers.
    /// </summary>
    private readonly LocatorService locatorService;
    private readonly ILogger logger;
    /// <summary>
    /// This field and cancelledMobileOrderRepository and savedOrderRepository have the same
    /// interface type, so only constructor parameter position tells them apart. Swapping those
    /// arguments compiles but makes the GetCachedMobileOrders, GetCancelledCachedMobileOrders and
    /// GetCachedSavedOrders handlers read the wrong cache.
    /// </summary>
    private readonly IOrderCacheRepository mobileOrderRepository;
    private readonly IOrderCacheRepository cancelledMobileOrderRepository;
    /// <summary>
    /// Injected; only the DeleteCombo handler uses it.
    /// </summary>
    private readonly IOrderComboMapper orderComboMapper;
    /// <summary>
    /// Injected and shared by the ChangeCombo, ChangeComboAmount and MakeCombo handlers.
    /// </summary>
    private readonly OrderComboService orderComboService;
    /// <summary>
    /// Built in the constructor and shared by the AddGroupModifier and RemoveModifier handlers.
    /// </summary>
    private readonly OrderItemModifierService orderItemModifierService;
    /// <summary>
    /// Passed to OrderService and DeliveryOrderService and to the FindLastOrderOnTerminal,
    /// FindLastSaveOrderOnTerminal, GetLastOrder, StopEditSession, PrintOrderItems and
    /// ForceCloseOrder handlers.
    /// </summary>
    private readonly OrderMapService orderMapService;
    /// <summary>
    /// Built in the constructor and shared by seven item handlers: AddProduct,
    /// ChangeOrderItemAmount, ChangeOrderItemComment, ChangeOrderItemSize,
    /// DecreasePrintedOrderItemAmount, DeletePrintedOrderItems and DeleteProduct.
    /// </summary>
    private readonly OrderProductItemService orderProductItemService;
    /// <summary>
    /// Built in the constructor and shared by the ChangeOrderType, CreateOrder,
    /// ChangeCookingPriority and DeleteLastOrder handlers.
    /// </summary>
    private readonly OrderService orderService;
    /// <summary>
    /// Injected; only the FindLastSaveOrderOnTerminal handler uses it.
    /// </summary>
    private readonly OrderServiceReadonlyMethods orderServiceReadonlyMethods;
    /// <summary>
    /// Passed to OrderService and DeliveryOrderService and to the GetLastOrder and ForceCloseOrder
    /// handlers, so all of them work through one storage manager.
    /// </summary>
    private readonly OrderStorageManager orderStorageManager;
    /// <summary>
    /// Injected and shared by six handlers: GetPastOrdersByParams, GetPastOrdersByParamsForPrint,
    /// StornoFindOrdersByOrderNum, PrintChequeFindOrdersByOrderNum, EmployeeTabNumber and
    /// OrdersHistory.
    /// </summary>
    private readonly IPastOrderMapper pastOrderMapper;
    /// <summary>
    /// Built in the constructor and shared by ten handlers. These are the five Add*Tender handlers,
    /// DeleteOrderPayments, DeleteAllExternalPaymentItems, PrintFiscalReceipt,
    /// PrintNonFiscalReceipt and UnprocessPayment.
    /// </summary>
    private readonly PaymentService paymentService;
    /// <summary>
    /// Injected; only the PrintReport handler uses it.
    /// </summary>
    private readonly PrinterService printerService;
    /// <summary>
    /// This field and removedItemsRepository are built in the constructor and read only by the
    /// StopEditSession handler.
    /// </summary>
    private readonly IRepositoryBase<OrderComboDto> removedCombosRepository;
    private readonly IRepositoryBase<ItemDto> removedItemsRepository;
    private readonly IOrderCacheRepository savedOrderRepository;
    /// <summary>
    /// Passed to many services and handlers; some of its members are read once in the constructor,
    /// and others each time Create runs.
    /// </summary>
    private readonly Settings settings;
    /// <summary>
    /// Injected and shared by the AddProductToStopList and RemoveProductFromStopList handlers.
    /// </summary>
    private readonly StopListService stopListService;
    /// <summary>
    /// Injected and shared by the UnregisterCashier and DeleteHungOrders handlers.
    /// </summary>
    private readonly HungOrdersService hungOrdersService;
    /// <summary>
    /// Built in the constructor and shared by the TimeRecorder, TimeRecorderUpdateEmployees and
    /// TimeRecorderCountAttendances handlers.
    /// </summary>
    private readonly TimeRecorderTdService timeRecorderTdService;
    /// <summary>
    /// Built in the constructor; only the GetExpiredKitchenOrders handler uses it.
    /// </summary>
    private readonly ExpiredKitchenOrdersService expiredKitchenOrdersService;

    /// <summary>
    /// The body runs the null checks first, so the services built after them never receive a null
    /// for any checked parameter. Four parameters are not stored in fields: operationService,
    /// orderExternalDataClient, productWithComboDataProvider and orderItemMapService. They reach
    /// handlers only through the services built here.
    /// </summary>
    public CommandHandlerProviderFactory(CashierService cashierService,
                                         CashSumService cashSumService,
                                         ILogger logger,
                                         Settings settings,
                                         ComboDataService comboDataService,
                                         ConfigUpdateStateService configUpdateStateService,
                                         CashConfiguration configuration,
                                         KdsBalancerService kdsBalancerService,
                                         LightningConfigManagerClient lightningConfigManagerClient,
                                         IOrderCacheRepository mobileOrderRepository,
                                         IOrderComboMapper orderComboMapper,
                                         OrderComboService orderComboService,
                                         OrderMapService orderMapService,
                                         OrderServiceReadonlyMethods orderServiceReadonlyMethods,
                                         OrderStorageManager orderStorageManager,
                                         IPastOrderMapper pastOrderMapper,
                                         PrinterService printerService,
                                         IOrderCacheRepository savedOrderRepository,
                                         IOrderCacheRepository cancelledMobileOrderRepository,
                                         StopListService stopListService,
                                         IOperationService operationService,
                                         OrderExternalDataClient orderExternalDataClient,
                                         ProductWithComboDataProvider productWithComboDataProvider,
                                         IOrderItemMapService orderItemMapService,
                                         HungOrdersService hungOrdersService) {
      // Each ?? throw assigns the field and rejects null in one step. Checks run in this order, so
      // when several arguments are null, the exception names the first one in this sequence.
      this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
      this.cashSumService = cashSumService ?? throw new ArgumentNullException(nameof(cashSumService));
      this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
      this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
      this.comboDataService = comboDataService ?? throw new ArgumentNullException(nameof(comboDataService));
      this.configUpdateStateService = configUpdateStateService ?? throw new ArgumentNullException(nameof(configUpdateStateService));
      this.configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
      this.kdsBalancerService = kdsBalancerService ?? throw new ArgumentNullException(nameof(kdsBalancerService));
      this.lightningConfigManagerClient = lightningConfigManagerClient ?? throw new ArgumentNullException(nameof(lightningConfigManagerClient));
      this.mobileOrderRepository = mobileOrderRepository ?? throw new ArgumentNullException(nameof(mobileOrderRepository));
      this.cancelledMobileOrderRepository = cancelledMobileOrderRepository ?? throw new ArgumentNullException(nameof(cancelledMobileOrderRepository));
      this.orderComboMapper = orderComboMapper ?? throw new ArgumentNullException(nameof(orderComboMapper));
      this.orderComboService = orderComboService ?? throw new ArgumentNullException(nameof(orderComboService));
      this.orderMapService = orderMapService ?? throw new ArgumentNullException(nameof(orderMapService));
      this.orderServiceReadonlyMethods = orderServiceReadonlyMethods ?? throw new ArgumentNullException(nameof(orderServiceReadonlyMethods));
      this.orderStorageManager = orderStorageManager ?? throw new ArgumentNullException(nameof(orderStorageManager));
      this.pastOrderMapper = pastOrderMapper ?? throw new ArgumentNullException(nameof(pastOrderMapper));
      this.printerService = printerService ?? throw new ArgumentNullException(nameof(printerService));
      this.savedOrderRepository = savedOrderRepository ?? throw new ArgumentNullException(nameof(savedOrderRepository));
      this.stopListService = stopListService ?? throw new ArgumentNullException(nameof(stopListService));
      this.hungOrdersService = hungOrdersService ?? throw new ArgumentNullException(nameof(hungOrdersService));

      // operationService has no field to assign, so it cannot use the ?? pattern; this check runs
      // before any service below receives it.
      if (operationService == null) {
        throw new ArgumentNullException(nameof(operationService));
      }

      // OrderService and DeliveryOrderService get the same operationService, logger,
      // configuration, cashierService, orderStorageManager, settings and orderMapService. Orders
      // created or changed through either service therefore go through the same storage manager
      // and map service.
      orderService = new OrderService(operationService,
                                      logger,
                                      configuration,
                                      cashierService,
                                      orderStorageManager,
                                      settings,
                                      orderMapService);
      // Gets settings and logger besides operationService; the AddGroupModifier and RemoveModifier
      // handlers share the result.
      orderItemModifierService = new OrderItemModifierService(operationService,
                                                             settings,
                                                             logger);
      // The settings members and the two InternalMessage members are evaluated once, when the
      // constructor runs, and passed as arguments; Create does not read them again.
      mopLoyaltyService = new AdvService(logger,
                                               settings.Exceptions.AdvQrCodePrefixError,
                                               settings.PluginLicenseModuleIdentifiers.AdvPluginModuleId,
                                               InternalMessage.QrCodeLocalizedError,
                                               InternalMessage.AdvUnknownError);
      // The only place productWithComboDataProvider and orderItemMapService are used, so every
      // product-item handler goes through this single instance for product and item mapping.
      orderProductItemService = new OrderProductItemService(logger,
                                                           productWithComboDataProvider,
                                                           orderItemMapService,
                                                           settings,
                                                           operationService);
      // settings.Common.HappyHourDiscountName is evaluated here, once per factory.
      happyDiscountService = new HappyDiscountService(operationService,
                                                     logger,
                                                     settings.Common.HappyHourDiscountName);
      // Has the same dependency list as OrderService above, built as a separate instance.
      deliveryOrderService = new DeliveryOrderService(operationService,
                                                     logger,
                                                     cashierService,
                                                     orderStorageManager,
                                                     settings,
                                                     configuration,
                                                     orderMapService);
      // Besides the two ExternalDataRepository instances below, this is the only use of
      // orderExternalDataClient.
      paymentService = new PaymentService(operationService,
                                        logger,
                                        cashierService,
                                        orderExternalDataClient,
                                        settings);
      // this.settings and settings refer to the same object here, because the field was assigned
      // from the parameter before this point.
      cashRegisterSessionService = new CashRegisterSessionService(operationService,
                                                                 logger,
                                                                 this.settings);
      // settings.Common.LocatorDepartmentName is evaluated once, here, and fixed for both locator
      // handlers.
      locatorService = new LocatorService(operationService, settings.Common.LocatorDepartmentName);
      // Shared by the three discount-related handlers, so they receive one factory instance built
      // with the same operationService, logger and settings.
      appliedDiscountsContextFactory = new AppliedDiscountsContextFactory(operationService, logger, settings);
      // Both repositories wrap the same orderExternalDataClient and differ only in the name string
      // and element type: ItemDto with RemovedItems, OrderComboDto with RemovedCombos.
      removedItemsRepository = new ExternalDataRepository<ItemDto>(
        orderExternalDataClient,
        "RemovedItems");
      removedCombosRepository = new ExternalDataRepository<OrderComboDto>(
        orderExternalDataClient,
        "RemovedCombos");
      // configuration.IsMainCashTerminal is read once here. A change to it after construction does
      // not reach this service through this factory.
      timeRecorderTdService = new TimeRecorderTdService(logger,
                                                       settings.PluginLicenseModuleIdentifiers.TimeRecorderTdModuleId,
                                                       configuration.IsMainCashTerminal);
      // Receives the same kdsBalancerService instance that the kitchen handlers get directly,
      // rather than a separate one.
      bumpTerminalService = new BumpTerminalService(logger, kdsBalancerService);
      // settings.Common.MiniORBExpiredOrderTime is evaluated once, here.
      expiredKitchenOrdersService = new ExpiredKitchenOrdersService(operationService, logger, this.settings.Common.MiniORBExpiredOrderTime);
    }

    /// <summary>
    /// Returns a new provider with new handler objects on each call, while the services inside them
    /// are the factory's single instances. The following are read on every call rather than in the
    /// constructor: settings.DTRunner, settings.Common.DeletingHungOrdersOnCashierLogOutEnabled,
    /// the Sberbank module id and the two ConfigurationHelper paths.
    /// </summary>
    public CommandHandlerProvider Create() {
      // The collection initializer calls Dictionary.Add for each entry, so a repeated key throws
      // ArgumentException when Create runs, not at compile time. Keys use the default ordinal,
      // case-sensitive comparison. Some keys differ from their handler names, such as
      // CancelNewDelivery for CancelDeliveryHandler and GetCancelledCachedMobileOrders for
      // GetCachedCancelledMobileOrdersHandler, so trace commands by key.
      return new CommandHandlerProvider(new Dictionary<string, IPluginCommandHandler>() {
        { 
          "GetInitialData",
          new GetInitialDataHandler(cashierService,
                                    configUpdateStateService,
                                    configuration,
                                    savedOrderRepository,
                                    settings,
                                    logger)
        },
        {
          "StartConfigUpdate", 
          new StartConfigUpdateHandler(configUpdateStateService,
                                      lightningConfigManagerClient,
                                      logger,
                                      ConfigurationHelper.GetConfigurationDirectoryPath(),
                                      ConfigurationHelper.GetLightningFrontApplicationDirectoryPath())
        },
        {
          "CloseUiApplication", 
          new CloseUiApplicationHandler(logger,
                                        lightningConfigManagerClient,
                                        configUpdateStateService)
        },
        {
          "DeleteCombo", 
          new DeleteComboHandler(cashierService,
                                 orderComboMapper)
        },
        {
          "ChangeCombo", 
          new ChangeComboHandler(cashierService,
                                 orderComboService)
        },
        {
          "ChangeComboAmount", 
          new ChangeComboAmountHandler(cashierService,
                                       orderComboService)
        },
        {
          "GetAvailableCombo", 
          new GetAvailableComboHandler(comboDataService)
        },
        {
          "MakeCombo", 
          new MakeComboHandler(cashierService,
                               orderComboService)
        },
        { "AddQR", new AddQrHandler(mopLoyaltyService, logger) },
        { "ApplyLoyaltyPoints", new ApplyLoyaltyPointsHandler(mopLoyaltyService) },
        { "GetOrderTips", new GetOrderTipsHandler(mopLoyaltyService) },
        { "CancelApplyLoyaltyPoints", new CancelApplyLoyaltyPointsHandler(mopLoyaltyService) },
        { "DeleteQR", new DeleteQrHandler(mopLoyaltyService, logger) },
        { "AddPromoProducts", new AddPromoProductsHandler(mopLoyaltyService) },
        {
          "CheckManagerPermissions",
          new CheckManagerPermissionsHandler(settings)
        },
        {
          "GetCashierInfo",
          new GetCashierInfoHandler(cashierService, logger)
        },
        {
          "CashRegisterOpenDrawer",
          new CashRegisterOpenDrawerHandler()
        },
        {
          "RegisterCashier",
          new RegisterCashierHandler(cashierService)
        },
        {
          "UnregisterCashier",
          new UnregisterCashierHandler(cashierService, settings.Common.DeletingHungOrdersOnCashierLogOutEnabled, hungOrdersService)
        },
        {
          "OpenDayFr",
          new OpenDayFrHandler(cashRegisterSessionService)
        },
        {
          "CloseDayFr",
          new CloseDayFrHandler(cashRegisterSessionService)
        },
        {
          "AutoShiftCashRegisterSession",
          new AutoShiftCashRegisterSessionCommandHandler(logger,
                                                         cashierService,
                                                         cashRegisterSessionService)
        },
        {
          "TimeRecorder",
          new TimeRecorderHandler(timeRecorderTdService, logger)
        },
        {
          "TimeRecorderUpdateEmployees",
          new TimeRecorderUpdateEmployeesHandler(timeRecorderTdService, logger)
        },
        {
          "TimeRecorderCountAttendances",
          new TimeRecorderCountAttendancesHandler(timeRecorderTdService, logger)
        },
        {
          "CallKdsBalancerPlugin", 
          new CallKdsBalancerPluginHandler(settings.DTRunner,
                                           kdsBalancerService,
                                           new DtRunnerOptionsValidator())
        },
        {
          "AddLocator",
          new AddLocatorHandler(locatorService, cashierService)
        },
        {
          "DeleteLocator",
          new DeleteLocatorHandler(locatorService, cashierService)
        },
        {
          "AddGroupModifier", 
          new AddGroupModifierHandler(cashierService,
                                      orderItemModifierService)
        },
        {
          "AddProduct", 
          new AddProductHandler(cashierService,
                                orderProductItemService)
        },
        {
          "AddOrUpdateOrderItemDiscount", 
          new AddOrUpdateOrderItemDiscountHandler(happyDiscountService,
                                                  cashierService,
                                                  appliedDiscountsContextFactory)
        },
        {
          "AddOrderExternalData", 
          new AddOrderExternalDataHandler(logger, cashierService)
        },
        {
          "ChangeOrderComment",
          new ChangeOrderCommentHandler(cashierService)
        },
        {
          "ChangeOrderType",
          new ChangeOrderTypeHandler(cashierService, orderService)
        },
        {
          "ChangeOrderItemAmount",
          new ChangeOrderItemAmountHandler(cashierService, 
                                           orderProductItemService)
        },
        {
          "ChangeOrderItemComment", 
          new ChangeOrderItemCommentHandler(cashierService, 
                                            orderProductItemService)
        },
        {
          "ChangeOrderItemSize", 
          new ChangeOrderItemSizeHandler(cashierService,
                                         orderProductItemService)
        },
        {
          "CreateOrder",
          new CreateOrderHandler(orderService)
        },
        {
          "ChangeCookingPriority", 
          new ChangeCookingPriorityHandler(cashierService,
                                           orderService)
        },
        {
          "CheckIfMultiOrderAllowed", 
          new CheckIfMultiOrderAllowedHandler()
        },
        {
          "DecreasePrintedOrderItemAmount", 
          new DecreasePrintedOrderItemAmountHandler(cashierService, 
                                                    orderProductItemService)
        },
        {
          "DeleteLastOrder",
          new DeleteLastOrderHandler(orderService)
        },
        {
          "DeleteOrderExternalData", 
          new DeleteOrderExternalDataHandler(cashierService)
        },
        {
          "DeletePrintedOrderItems", 
          new DeletePrintedOrderItemsHandler(cashierService,
                                             orderProductItemService,
                                             appliedDiscountsContextFactory)
        },
        {
          "DeleteProduct", 
          new DeleteProductHandler(orderProductItemService,
                                   appliedDiscountsContextFactory)
        },
        {
          "FindLastOrderOnTerminal", 
          new FindLastOrderOnTerminalHandler(logger, configuration, orderMapService)
        },
        {
          "FindLastSaveOrderOnTerminal", 
          new FindLastSaveOrderOnTerminalHandler(logger, configuration, orderServiceReadonlyMethods, orderMapService)
        },
        {
          "GetProductInfo",
          new GetProductInfoCommandHandler(logger)
        },
        {
          "MarkOrderAsAdditional",
          new MarkOrderAsAdditionalHandler(logger, cashierService)
        },
        {
          "SetOrderExternalData", 
          new SetOrderExternalDataHandler(cashierService)
        },
        {
          "SetKitchenOrderExternalData", 
          new SetKitchenOrderExternalDataHandler()
        },
        {
          "SetOrderPriceCategory",
          new SetOrderPriceCategoryHandler(cashierService)
        },
        {
          "GetLastOrder",
          new GetLastOrderHandler(orderStorageManager, orderMapService)
        },
        {
          "GetCachedMobileOrders",
          new GetCachedMobileOrdersHandler(mobileOrderRepository)
        },
        {
          "GetCancelledCachedMobileOrders",
          new GetCachedCancelledMobileOrdersHandler(cancelledMobileOrderRepository)
        },
        {
          "GetCachedSavedOrders",
          new GetCachedSavedOrdersHandler(savedOrderRepository)
        },
        {
          "RemoveModifier",
          new RemoveModifierHandler(cashierService, 
                                    orderItemModifierService)
        },
        {
          "AddProductToStopList",
          new AddProductToStopListHandler(stopListService, logger)
        },
        {
          "RemoveProductFromStopList",
          new RemoveProductFromStopListHandler(stopListService, logger)
        },
        {
          "BumpTerminal",
          new BumpTerminalCommandHandler(bumpTerminalService, logger)
        },
        {
          "CancelNewDelivery", 
          new CancelDeliveryHandler(deliveryOrderService)
        },
        {
          "ChangeDeliveryComment",
          new ChangeDeliveryCommentHandler(cashierService, deliveryOrderService)
        },
        {
          "ChangeDeliveryOrderExternalNumber",
          new ChangeDeliveryOrderExternalNumberHandler(cashierService, deliveryOrderService)
        },
        {
          "CreateDeliveryOrder", 
          new CreateDeliveryOrderHandler(deliveryOrderService)
        },
        {
          "PayDeliveryOrder",
          new PayDeliveryOrderHandler(deliveryOrderService)
        },
        {
          "SetDeliveryOperator", 
          new SetDeliveryOperatorHandler(cashierService, deliveryOrderService)
        },
        {
          "AddTender", 
          new AddTenderHandler(cashierService,
                               settings,
                               logger,
                               paymentService,
                               cashSumService)
        },
        {
          "AddWriteOffTender",
          new AddWriteOffTenderHandler(cashierService,
                                       settings,
                                       logger,
                                       paymentService)
        },
        {
          "AddTenderCard",
          new AddTenderCardHandler(logger,
                                   cashierService,
                                   settings,
                                   paymentService)
        },
        {
          "AddTenderSbp",
          new AddTenderSbpHandler(logger,
                                  cashierService,
                                  settings,
                                  paymentService)
        },
        {
          "AddNonFiscalTender", 
          new AddNonFiscalTenderHandler(cashierService,
                                        settings,
                                        logger,
                                        paymentService)
        },
        { 
          "DeleteOrderPayments",
          new DeleteOrderPaymentsHandler(paymentService, cashierService)
        },
        {
          "DeleteAllExternalPaymentItems",
          new DeleteAllExternalPaymentItemsHandler(cashierService, paymentService)
        },
        {
          "GetTerminalsWithCashRegister",
          new GetTerminalsWithCashRegisterHandler(logger)
        },
        {
          "GetPastOrdersByParams", 
          new GetPastOrdersByParamsHandler(pastOrderMapper, logger)
        },
        {
          "GetPastOrdersByParamsForPrint", 
          new GetPastOrdersForPrintByParamsHandler(pastOrderMapper, logger)
        },
        {
          "PayExternalOrder",
          new PayExternalOrderHandler(cashierService, logger)
        },
        {
          "PrintFiscalReceipt", 
          new PrintFiscalReceiptHandler(paymentService, logger, cashierService, settings)
        },
        {
          "PrintNonFiscalReceipt", 
          new PrintNonFiscalReceiptHandler(cashierService,
                                           paymentService)
        },
        {
          "StornoFindOrdersByOrderNum", 
          new StornoFindOrdersByOrderNumHandler(settings, pastOrderMapper, logger)
        },
        {
          "PrintChequeFindOrdersByOrderNum", 
          new PrintChequeFindOrdersByOrderNumHandler(settings, pastOrderMapper, logger)
        },
        {
          "StornoPastOrderRefundIsWriteOff", 
          new StornoPastOrderRefundIsWriteOffHandler(cashierService, settings, logger)
        },
        {
          "PrintCashMemoChequeOrderProducts", 
          new PrintCashMemoChequeOrderProductsHandler(cashierService, logger)
        },
        {
          "StornoCurrentOrderProducts", 
          new StornoCurrentOrderProductsHandler(cashierService, settings, logger)
        },
        {
          "TryCancelBill",
          new TryCancelBillHandler(cashierService, logger)
        },
        {
          "UnprocessPayment", 
          new UnprocessPaymentHandler(cashierService,
                                      paymentService)
        },
        {
          "WriteOffGetPaymentTypes",
          new WriteOffGetPaymentTypesHandler(settings)
        },
        { 
          "EmployeeTabNumber", 
          new EmployeeTabNumberHandler(pastOrderMapper)
        },
        {
          "CreateEditSession", 
          new CreateEditSessionHandler()
        },
        {
          "StopEditSession", 
          new StopEditSessionHandler(removedItemsRepository,
                                     removedCombosRepository,
                                     happyDiscountService,
                                     cashierService, orderMapService)
        },
        {
          "CreateEmptyKitchenOrder",
          new CreateEmptyKitchenOrderHandler(cashierService)
        },
        {
          "PrintOrderItems", 
          new PrintOrderItemsHandler(cashierService,
                                     orderMapService)
        },
        {
          "OrdersHistory", 
          new OrdersHistoryHandler(configuration, pastOrderMapper)
        },
        {
          "ReportMarkup",
          new ReportMarkupHandler()
        },
        {
          "PrintReport", 
          new PrintReportHandler(printerService)
        },
        {
          "PrintCloseSessionCheck",
          new PrintCloseSessionCheckHandler(settings.PluginLicenseModuleIdentifiers.SberbankPluginModuleId, logger)
        },
        {
          "ForceCloseOrder", 
          new ForceCloseOrderHandler(cashierService, 
                                     orderStorageManager,
                                     orderMapService)
        },
        {
          "DeleteHungOrders", 
          new DeleteHungOrdersHandler(hungOrdersService)
        },
        {
          "GetKitchenTerminals",
          new GetKitchenTerminalsHandler(kdsBalancerService)
        },
        {
          "GetKitchenStatuses",
          new GetKitchenStatusesHandler(kdsBalancerService)
        },
        {
          "SwitchKitchen",
          new SwitchKitchenHandler(kdsBalancerService)
        },
        {
          "GetExpiredKitchenOrders",
          new ExpiredKitchenOrdersCommandHandler(expiredKitchenOrdersService)
        },
      });
    }
  }
}
