using System;
using System.Collections.Generic;
using System.IO;
using Brarovo.Front.Api.LightningConfigManager.Contracts;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Common.Perfromance;
using Brarovo.Front.Api.TordeNo.Configuration.Models;
using Brarovo.Front.Api.TordeNo.Services;
using CashConfigurationComponent;
using ComponentBase;
using ConfigurationDataComponent;
using Entities.Models;
using EventLogWritter;
using Integration.KdsBalancerPlugin;
using InterComponentServices;
using InterComponentServices.Interfaces;
using MediatorComponent;
using ProductCacheComponent;
using StopListCacheComponent;

namespace Brarovo.Front.Api.TordeNo
{
    public sealed partial class TordeNoPlugin
    {
        /// <summary>
        /// The cash register monitor's registration as the host's cheque task processor; disposing removes it.
        /// </summary>
        private IDisposable chequeTaskProcessor;

        /// <summary>
        /// The order matters. The config client and the command processor services must exist
        /// before the monitor, which takes the cashier service. The monitor is registered with the
        /// host before the components that receive it are built.
        /// </summary>
        private void AddComponents(ConfigurationValidationResult validationResult)
        {
            ConfigManagerClient = new LightningConfigManagerClient();
            BuildCommandProcessorServices();
            // If the command processor services were not built, the monitor gets a null cashier
            // service.
            var cashRegisterMonitor = new CashRegisterMonitor(Services.OrderExternalDataClient, Logger, CommandProcessorServices?.CashierService, Settings,
                Services.SharedOperationService, Services.GtinHandler);
            chequeTaskProcessor = PluginContext.Operations.RegisterChequeTaskProcessor(cashRegisterMonitor);
            // A null cache or update state is replaced with a stand-alone instance inside the
            // static overload.
            AddComponents(scheduler, Settings, Services, PluginContext.Operations, PluginContext.Notifications, CashConfiguration, ConfigManagerClient, validationResult,
                CommandProcessorServices?.OrderCaches.SavedOrders, cashRegisterMonitor, CommandProcessorServices?.ConfigUpdateStateService);
        }

        /// <summary>
        /// Builds the plugin-side components with what each needs and adds them to the scheduler,
        /// where they pair by their messages' data types. Returns the components added.
        /// </summary>
        internal static List<Component> AddComponents(Scheduler scheduler, Settings settings, PluginServices services, IOperationService operations, INotificationService notifications,
            CashConfiguration configuration, LightningConfigManagerClient configManager, ConfigurationValidationResult validationResult, IOrderCacheRepository savedOrders = null,
            CashRegisterMonitor cashRegisterMonitor = null, ConfigUpdateStateService configUpdateState = null)
        {
            var added = new List<Component>();
            var agentEnabled = settings.PluginSettings.AgentEnabled;
            // StartConfigUpdate (003) looks for the downloaded "<revision>.zip" in this folder.
            var downloads = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "TordeNo")).FullName;

            Add(added, () => new MediatorComponent.MediatorComponent(configuration, settings,
                new CashTerminalDependencyTracker(Logger, configuration, settings, new EventViewerLogWritter(settings.EventLogging)), validationResult));
            Add(added, () => new MainTerminalWaitComponent.MainTerminalWaitComponent(operations, Logger, settings.Common.MainTerminalConnectionTimeout));
            Add(added, () => new CustomDataServiceWaitComponent.CustomDataServiceWaitComponent(operations, Logger, configuration.TerminalId, settings.Common.CustomDataServiceConnectionTimeout));
            // The cash configuration wait is added only for configurations with a cash register.
            if (configuration.IsConfigWithCashRegister)
                Add(added, () => new CashConfigurationComponent.CashConfigurationComponent(Logger, new CashRegisterWaiter(operations, Logger, settings.Common.CashRegisterGetStatusTimeoutInMinutes)));
            // Multi-kitchen builds its own KdsBalancerService, separate from the command
            // processor's.
            if (settings.PluginSettings.MultiKitchenEnabled)
                Add(added, () => new KdsBalancerWaitComponent.KdsBalancerWaitComponent(Logger, settings.Common.KdsBalancerConnectionTimeoutInSeconds,
                    new KdsBalancerService(settings.PluginLicenseModuleIdentifiers.KdsPluginModuleId, Logger, configuration.IsMainCashTerminal)));
            Add(added, () => new StopListCacheComponent.StopListCacheComponent(new StopListProvider(Logger, operations, services.StopListMapService), Logger));
            Add(added, () => new ProductCacheComponent.ProductCacheComponent(services.ProductWithComboDataProvider, Logger));
            Add(added, () => new ConfigurationDataComponent.ConfigurationDataComponent(Logger, configManager,
                new ConfigurationDataWorker(Logger, configManager, configUpdateState ?? new ConfigUpdateStateService(operations, Logger, configuration),
                    settings.LightningConfigManagerIntegrationOptions.HealthChecksTimeoutInSeconds, ConfigurationHelper.GetConfigurationDirectoryPath(), downloads, ConfigurationHelper.XmlProductFileName),
                settings));
            Add(added, () => new NotifierComponent.NotifierComponent(notifications, services.OrderMapService, configuration,
                savedOrders ?? new OrderCacheRepositoryImpl(Array.Empty<InterComponentContracts.Dto.Order.OrderDto>()), settings, configManager, operations, cashRegisterMonitor));
            Add(added, () => new ModelComponent.ModelComponent(settings, new PerformanceActionLoggerWrapper()));
            Add(added, () => new ComboTimerComponent.ComboTimerComponent(settings.ComboService.CacheExpirationTimeoutInMinutes));
            Add(added, () => new PluginTickerComponent.PluginTickerComponent());
            Add(added, () => new ViewActionBufferComponent.ViewActionBufferComponent());
            Add(added, () => new InputReceiverComponent.InputReceiverComponent(Logger, agentEnabled));
            Add(added, () => new MailHealthCommandComponent.MailHealthCommandComponent(Logger, agentEnabled));
            Add(added, () => new MailHealthResultComponent.MailHealthResultComponent(Logger, agentEnabled));
            Add(added, () => new MailScreenSenderComponent.MailScreenSenderComponent(Logger, agentEnabled));
            // Components reach the scheduler only after all of them are built. Any exception other
            // than PlatformNotSupportedException escapes before this line, and then none of this
            // method's components are added.
            added.ForEach(scheduler.AddComponent);
            return added;
        }

        /// <summary>
        /// A component whose mailbox the platform refuses (mailboxes are Windows-only) is left out
        /// and logged; the others go on. Each component added is logged.
        /// </summary>
        private static void Add<T>(List<Component> added, Func<T> create) where T : Component
        {
            // The type parameter serves only for the component's name in the log.
            try
            {
                added.Add(create());
                Logger.Info("Component {0} added.", typeof(T).Name);
            }
            catch (PlatformNotSupportedException ex)
            {
                Logger.Error("{0} is not started: {1}", typeof(T).Name, ex.Message);
            }
        }
    }
}
