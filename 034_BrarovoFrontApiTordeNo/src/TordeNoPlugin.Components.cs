using System;
using System.IO;
using System.Linq;
using Brarovo.Front.Api.Integration.Combo;
using Brarovo.Front.Api.LightningConfigManager.Contracts;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Common.Perfromance;
using Brarovo.Front.Api.TordeNo.Configuration.Models;
using Brarovo.Front.Api.TordeNo.Services;
using CashConfigurationComponent;
using ComponentBase;
using ConfigurationDataComponent;
using EventLogWritter;
using Integration.KdsBalancerPlugin;
using InterComponentServices;
using InterComponentServices.Mappers;
using MediatorComponent;
using ProductCacheComponent;
using StopListCacheComponent;

namespace Brarovo.Front.Api.TordeNo
{
    public sealed partial class TordeNoPlugin
    {
        /// <summary>
        /// Builds the plugin-side components with what each needs and adds them to the scheduler,
        /// where they pair by their messages' data types.
        /// </summary>
        private void AddComponents(ConfigurationValidationResult validationResult)
        {
            var operations = PluginContext.Operations;
            var agentEnabled = Settings.PluginSettings.AgentEnabled;
            var configuration = new CashConfigurationFactory(operations, Logger).Create(Settings.Common.OrderOrigin);
            var configManager = new LightningConfigManagerClient();
            var comboClient = new ComboSpecificationClient(Settings.ComboService.Url, Settings.ComboService.CrmId, Settings.ComboService.Password);
            var productTagMapper = new ProductTagMapper();
            // The tag group whose tags mark traceable products and modifiers.
            var traceableTag = Settings.TraceableProductTags.FirstOrDefault();
            var priceService = new PriceService(operations, Logger, comboClient, Settings, new ComboOrderItemMapper());
            var productMapService = new ProductMapService(operations, priceService,
                new GroupModifierMapper(new ChildModifierMapper(productTagMapper, traceableTag)), new ProductTypeMapper(), productTagMapper, Settings.TraceableProductTags);
            var productWithComboDataProvider = new ProductWithComboDataProvider(operations, productMapService,
                new ComboDataService(new ComboSpecificationProvider(Logger, comboClient), priceService, Logger), Logger);
            var orderMapService = new OrderMapService(
                new OrderItemMapService(Settings.TraceableProductTags, Settings.Common.EmployeeMealGroupOptionName, productTagMapper, traceableTag),
                new OrderComboMapper(), new PaymentItemMapper(Logger, Settings), new OrderTypeMapper(Logger, Settings.OrderTypeNames),
                new OrderStatusMapper(), new PromoMapper(operations, Logger), new TableMapper(), new GroupOrderDataMapper(operations, Logger), Logger);
            // StartConfigUpdate (003) looks for the downloaded "<revision>.zip" in this folder.
            var downloads = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "TordeNo")).FullName;

            Add(() => new MediatorComponent.MediatorComponent(configuration, Settings,
                new CashTerminalDependencyTracker(Logger, configuration, Settings, new EventViewerLogWritter(Settings.EventLogging)), validationResult));
            Add(() => new MainTerminalWaitComponent.MainTerminalWaitComponent(operations, Logger, Settings.Common.MainTerminalConnectionTimeout));
            Add(() => new CustomDataServiceWaitComponent.CustomDataServiceWaitComponent(operations, Logger, configuration.TerminalId, Settings.Common.CustomDataServiceConnectionTimeout));
            if (configuration.IsConfigWithCashRegister)
                Add(() => new CashConfigurationComponent.CashConfigurationComponent(Logger, new CashRegisterWaiter(operations, Logger, Settings.Common.CashRegisterGetStatusTimeoutInMinutes)));
            if (Settings.PluginSettings.MultiKitchenEnabled)
                Add(() => new KdsBalancerWaitComponent.KdsBalancerWaitComponent(Logger, Settings.Common.KdsBalancerConnectionTimeoutInSeconds,
                    new KdsBalancerService(Settings.PluginLicenseModuleIdentifiers.KdsPluginModuleId, Logger, configuration.IsMainCashTerminal)));
            Add(() => new StopListCacheComponent.StopListCacheComponent(new StopListProvider(Logger, operations, new StopListMapService(productMapService, Logger)), Logger));
            Add(() => new ProductCacheComponent.ProductCacheComponent(productWithComboDataProvider, Logger));
            Add(() => new ConfigurationDataComponent.ConfigurationDataComponent(Logger, configManager,
                new ConfigurationDataWorker(Logger, configManager, new ConfigUpdateStateService(operations, Logger, configuration),
                    Settings.LightningConfigManagerIntegrationOptions.HealthChecksTimeoutInSeconds, ConfigurationHelper.GetConfigurationDirectoryPath(), downloads, ConfigurationHelper.XmlProductFileName),
                Settings));
            Add(() => new NotifierComponent.NotifierComponent(PluginContext.Notifications, orderMapService, configuration,
                new OrderCacheRepositoryImpl(Array.Empty<InterComponentContracts.Dto.Order.OrderDto>()), Settings, configManager, operations));
            Add(() => new ModelComponent.ModelComponent(Settings, new PerformanceActionLoggerWrapper()));
            Add(() => new ComboTimerComponent.ComboTimerComponent(Settings.ComboService.CacheExpirationTimeoutInMinutes));
            Add(() => new PluginTickerComponent.PluginTickerComponent());
            Add(() => new ViewActionBufferComponent.ViewActionBufferComponent());
            Add(() => new InputReceiverComponent.InputReceiverComponent(Logger, agentEnabled));
            Add(() => new MailHealthCommandComponent.MailHealthCommandComponent(Logger, agentEnabled));
            Add(() => new MailHealthResultComponent.MailHealthResultComponent(Logger, agentEnabled));
            Add(() => new MailScreenSenderComponent.MailScreenSenderComponent(Logger, agentEnabled));
        }

        /// <summary>
        /// A component whose mailbox the platform refuses (mailboxes are Windows-only) is left out
        /// and logged; the others go on.
        /// </summary>
        private void Add<T>(Func<T> create) where T : Component
        {
            try
            {
                scheduler.AddComponent(create());
            }
            catch (PlatformNotSupportedException ex)
            {
                Logger.Error("{0} is not started: {1}", typeof(T).Name, ex.Message);
            }
        }
    }
}
