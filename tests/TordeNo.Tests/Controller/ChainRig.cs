using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api;
using Brarovo.Front.Api.LightningConfigManager.Contracts;
using Brarovo.Front.Api.TordeNo;
using Brarovo.Front.Api.TordeNo.Configuration.Models;
using Brarovo.Front.Api.TordeNo.Services;
using CommandProcessorComponent;
using CommandProcessorComponent.Services;
using ComponentBase;
using Entities.Models;
using Integration.KdsBalancerPlugin;
using InterComponentContracts.Datas;
using InterComponentContracts.Dto.Order;
using MediatorComponent;
using TordeNo.Tests.Plugin;
using InterComponentServices;
using TordeNo.Tests.Services;

namespace TordeNo.Tests.Controller
{
    /// <summary>
    /// The controller joined, message by message as the scheduler pairs them, with the real model,
    /// mediator and command processor over the host stand-in; the test plays the view.
    /// </summary>
    internal sealed class ChainRig : IDisposable
    {
        /// <summary>The view and the input receiver: takes every screen and start request.</summary>
        private sealed class ViewSide : Component
        {
            public ViewData Screen;

            private sealed class Sink<T> : InputMessage where T : Data, new()
            {
                private readonly Action<T> read;
                /// <summary>
                /// The sink owns one data object of its type, and each transfer copies into it.
                /// </summary>
                public Sink(Component c, Action<T> read) : base(c) { Data = new T(); this.read = read; }
                /// <summary>
                /// The view is always ready, so no screen or start request is left waiting for a
                /// receiver.
                /// </summary>
                public override bool CalculateCondition() => true;
                public override void Read() => read((T)Data);
            }

            public ViewSide()
            {
                // The screen is copied into a new object because the sink's data is overwritten by
                // the next transfer. The returned screen stays as it was drawn.
                Messages.Add(new Sink<ViewData>(this, d => { Screen = new ViewData(); Screen.Copy(d); }));
                // Start requests are taken and dropped; they only need a receiver.
                Messages.Add(new Sink<StartInputReceiverData>(this, _ => { }));
            }
        }

        public readonly ControllerHarness Harness = new ControllerHarness();
        /// <summary>
        /// The host is shared by every test in the collection, so Dispose unregisters the cashier
        /// this rig may have registered.
        /// </summary>
        public readonly InMemoryHost Host = TestHost.Attached;
        public readonly CashierService Cashier;
        private readonly ViewSide view = new ViewSide();
        private readonly Component[] components;
        private readonly InterComponentServices.ProductWithComboDataProvider products;
        private readonly Brarovo.Front.Api.TordeNo.PluginServices services;

        public ChainRig(bool withCashRegister = false)
        {
            var settings = TestHost.Settings();
            var logger = TestHost.Logger;
            // The main terminal, without a cash register unless the test asks for one (register 1, as Касса 01).
            var configuration = withCashRegister
                ? new CashConfiguration(true, Entities.Enums.CashTypes.Counter_WithCashRegister, Host.Data.HostTerminal, "Касса 01", "Касса 01", 1)
                : new CashConfiguration(true, Entities.Enums.CashTypes.Counter_WithoutCashRegister, Host.Data.HostTerminal, "Касса 1", "Касса 1", null);
            configuration.SetRestaurantSection(new RestaurantConfigurationFactory(settings.OrderOriginMappings, Host).BuildHostRestaurantSection(settings.Common.OrderOrigin));
            services = new Brarovo.Front.Api.TordeNo.PluginServices(settings, Host, logger);
            products = services.ProductWithComboDataProvider;
            var cashSum = new CashSumService(Host, configuration, logger);
            var printer = new PrinterService(Host, logger, false);
            var cashier = Cashier = new CashierService(Host, logger, settings.CashierPermissionCodes, cashSum, printer, configuration);
            var storage = new OrderStorageManager(Host, logger, configuration, settings);
            // The three order caches start empty, so the processor sees no cached orders.
            var empty = Array.Empty<OrderDto>();
            var provider = new CommandHandlerProviderFactory(cashier, cashSum, logger, settings, services.ComboDataService,
                new InterComponentServices.ConfigUpdateStateService(Host, logger, configuration), configuration,
                new KdsBalancerService(settings.PluginLicenseModuleIdentifiers.KdsPluginModuleId, logger, true), new LightningConfigManagerClient(),
                new OrderCacheRepositoryImpl(empty), services.OrderComboMapper,
                new OrderComboService(Host, logger, services.ComboSpecificationProvider, services.ComboSpecificationClient, services.ComboOrderItemMapper),
                services.OrderMapService, new OrderServiceReadonlyMethods(Host, settings), storage, services.PastOrderMapper, printer,
                new OrderCacheRepositoryImpl(empty), new OrderCacheRepositoryImpl(empty), new StopListService(services.ProductWithComboDataProvider), Host,
                services.OrderExternalDataClient, services.ProductWithComboDataProvider, services.OrderItemMapService,
                new HungOrdersService(Host, logger, configuration, settings, services.OrderMapService, storage)).Create();
            var processor = new CommandProcessorComponent.CommandProcessorComponent(Host, logger, settings, configuration, cashier, printer, cashSum,
                services.SharedOperationService, provider);
            // The processor is fully initialized before the cashier check below, which depends on
            // what its start has registered.
            processor.InitComponent();
            processor.InitDependency();
            processor.AfterInitAction();
            // Иванова is on shift already (her badge is read by the card reader in the shop), unless the register's
            // open day has kept a cashier on this terminal.
            if (!cashier.IsCashierRegistered())
                cashier.RegisterCashier(cashier.FindUserByBadgeNumber("101"));

            // The mediator is walked through its start-up steps directly. The custom data service
            // and the command processor are reported available, so no reply has to be awaited.
            var mediator = new MediatorComponent.MediatorComponent(configuration, settings,
                new CashTerminalDependencyTracker(logger, configuration, settings, null),
                new ConfigurationValidationResult(new List<ValidationResult>()));
            mediator.InitComponent();
            mediator.OutputMailHealthCommandStartAction();
            mediator.WaitCustomDataServiceMsgAction();
            mediator.IsCustomDataServiceAvailable = true;
            mediator.ProcessCustomDataServiceWaitIsOverResult();
            mediator.OutputStopListCacheCommandAction();
            mediator.InputStopListCacheResultAction();
            mediator.OutputProductCacheCommandAction();
            mediator.InputProductCacheResultAction();
            mediator.InitCommandProcessorComponentMsgAction();
            mediator.IsCommandProcessorInitializedSuccess = true;
            mediator.ProcessCommandProcessorInitResult();
            mediator.OutputModelNotifierStartAction();

            var model = new ModelComponent.ModelComponent(settings, new Brarovo.Front.Api.TordeNo.Common.Perfromance.PerformanceActionLoggerWrapper());
            model.InitComponent();
            // The order here decides which ready output is paired first, because the first match
            // wins.
            components = new Component[] { Harness.Controller, model, mediator, processor, view };
            Pump();
        }

        /// <summary>Transfers ready pairs until none is left, as the scheduler does, one at a time.</summary>
        public ViewData Pump()
        {
            for (var moved = true; moved;)
            {
                moved = false;
                // Conditions are recomputed every round, since each transfer changes what is
                // ready.
                foreach (var c in components)
                    c.CalculateConditions();
                var outputs = components.SelectMany(c => c.Messages.OfType<OutputMessage>()).Where(m => m.Condition);
                // An input pairs only with another component's output of exactly the same data
                // type; derived types do not match.
                var pair = outputs.SelectMany(o => components.SelectMany(c => c.Messages.OfType<InputMessage>())
                        .Where(i => i.Condition && i.Component != o.Component && i.Data.GetType() == o.Data.GetType())
                        .Select(i => (o, i)))
                    .FirstOrDefault();
                // No ready pair means the chain is idle.
                if (pair.o == null)
                    break;
                // The sender writes its data before it is copied. Both sides run Work only after
                // the receiver has read.
                pair.o.Write();
                pair.i.Data.Copy(pair.o.Data);
                pair.i.Read();
                pair.o.Work();
                pair.i.Work();
                moved = true;
            }
            // Returns the last screen drawn, which may be from an earlier pump, or null if none
            // has come yet.
            return view.Screen;
        }

        /// <summary>The host's products and combos, as the product cache hands them on after the start.</summary>
        public ViewData SendProducts()
        {
            // The products are sent as XML, as in a product change notification.
            Harness.Give(new ControllerNotificationData { NotificationType = "ProductChanged",
                NotificationContent = Brarovo.Front.Api.TordeNo.Common.Helpers.XmlSerializerHelper.Serialize(products.CreateData()) });
            return Pump();
        }

        public ViewData Press(string action)
        {
            // Every press gets a new action guid.
            Harness.Give(new ControllerUserActionData { controllerUserAction = action, actionGuid = Guid.NewGuid() });
            return Pump();
        }

        /// <summary>The host's copy of the order the controller has open.</summary>
        public Brarovo.Front.Api.Data.Orders.IOrder HostOrder() => Host.GetOrderById(Guid.Parse(Harness.Controller.OrderNew.InternalOrder.Guid));

        public void Dispose()
        {
            // The cashier is unregistered so the next rig on the shared host starts from its own
            // check.
            if (Cashier.IsCashierRegistered())
                Cashier.UnregisterCashier();
            services.Dispose();
        }
    }
}
