using System;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using CommandProcessorComponent;
using CommandProcessorComponent.Services;
using Entities.Models;
using Integration.KdsBalancerPlugin;
using InterComponentServices;
using Brarovo.Front.Api.LightningConfigManager.Contracts;
using NLog;

namespace Brarovo.Front.Api.TordeNo
{
    /// <summary>
    /// The services of the command processor (003), built once at the plugin's start over the services of 020:
    /// the cashier, cash and printer services of the terminal, the order caches, and the factory of the command
    /// handlers, whose handler table the command processor runs every command through.
    /// </summary>
    public sealed class CommandProcessorServices : IDisposable
    {
        /// <summary>
        /// The construction order follows the dependencies. CashSumService and PrinterService come
        /// before CashierService, which takes both. OrderServiceReadonlyMethods comes before
        /// OrderCaches, and OrderCaches comes before the handler factory, which gets its
        /// repositories.
        /// </summary>
        public CommandProcessorServices(Settings settings, CashConfiguration cashConfiguration, PluginServices services,
            IOperationService operations, INotificationService notifications, LightningConfigManagerClient configManagerClient, ILogger logger)
        {
            CashSumService = new CashSumService(operations, cashConfiguration, logger);
            // Whether the configuration includes a cash register is fixed here, at construction.
            PrinterService = new PrinterService(operations, logger, cashConfiguration.IsConfigWithCashRegister);
            CashierService = new CashierService(operations, logger, settings.CashierPermissionCodes, CashSumService, PrinterService, cashConfiguration);
            // The client is passed in, not built here, so the handlers share it with the
            // configuration data component.
            ConfigManagerClient = configManagerClient;
            // AddComponents builds a separate KdsBalancerService for the wait component. This
            // instance goes only to the handlers.
            KdsBalancerService = new KdsBalancerService(settings.PluginLicenseModuleIdentifiers.KdsPluginModuleId, logger, cashConfiguration.IsMainCashTerminal);
            OrderStorageManager = new OrderStorageManager(operations, logger, cashConfiguration, settings);
            OrderServiceReadonlyMethods = new OrderServiceReadonlyMethods(operations, settings);
            OrderCaches = new OrderCaches(settings, OrderServiceReadonlyMethods, services.OrderMapService, notifications, logger);
            HandlerProviderFactory = new CommandHandlerProviderFactory(
                cashierService: CashierService,
                cashSumService: CashSumService,
                logger: logger,
                settings: settings,
                comboDataService: services.ComboDataService,
                configUpdateStateService: ConfigUpdateStateService = new ConfigUpdateStateService(operations, logger, cashConfiguration),
                configuration: cashConfiguration,
                kdsBalancerService: KdsBalancerService,
                lightningConfigManagerClient: ConfigManagerClient,
                mobileOrderRepository: OrderCaches.MobileOrders,
                orderComboMapper: services.OrderComboMapper,
                orderComboService: new OrderComboService(operations, logger, services.ComboSpecificationProvider, services.ComboSpecificationClient, services.ComboOrderItemMapper),
                orderMapService: services.OrderMapService,
                orderServiceReadonlyMethods: OrderServiceReadonlyMethods,
                orderStorageManager: OrderStorageManager,
                pastOrderMapper: services.PastOrderMapper,
                printerService: PrinterService,
                savedOrderRepository: OrderCaches.SavedOrders,
                cancelledMobileOrderRepository: OrderCaches.CancelledMobileOrders,
                stopListService: new StopListService(services.ProductWithComboDataProvider),
                operationService: operations,
                orderExternalDataClient: services.OrderExternalDataClient,
                productWithComboDataProvider: services.ProductWithComboDataProvider,
                orderItemMapService: services.OrderItemMapService,
                hungOrdersService: new HungOrdersService(operations, logger, cashConfiguration, settings, services.OrderMapService, OrderStorageManager));
        }

        public CashSumService CashSumService { get; }

        public PrinterService PrinterService { get; }

        public CashierService CashierService { get; }

        public LightningConfigManagerClient ConfigManagerClient { get; }

        /// <summary>
        /// The configuration update's state, shared with the configuration data worker (006): the revision it
        /// downloads is the one StartConfigUpdate applies.
        /// </summary>
        public ConfigUpdateStateService ConfigUpdateStateService { get; }

        public KdsBalancerService KdsBalancerService { get; }

        public OrderStorageManager OrderStorageManager { get; }

        public OrderServiceReadonlyMethods OrderServiceReadonlyMethods { get; }

        public OrderCaches OrderCaches { get; }

        public CommandHandlerProviderFactory HandlerProviderFactory { get; }

        /// <summary>
        /// This disposes only the order caches and the cashier service. The other services are left
        /// as they are.
        /// </summary>
        public void Dispose()
        {
            OrderCaches.Dispose();
            CashierService.Dispose();
        }
    }
}
