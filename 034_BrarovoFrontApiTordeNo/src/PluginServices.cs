using System;
using Brarovo.Front.Api.Integration.Combo;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using InterComponentContracts.Models;
using InterComponentServices;
using InterComponentServices.Interfaces;
using InterComponentServices.Mappers;
using NLog;

namespace Brarovo.Front.Api.TordeNo
{
    /// <summary>
    /// The services the plugin builds once, at its start, and hands to its components.
    /// </summary>
    public sealed class PluginServices : IDisposable
    {
        public PluginServices(Settings settings, IOperationService operations, ILogger logger)
        {
            // This sets process-wide state, so it is done before any service that may read or
            // write custom data is built.
            CustomDataExtension.SetSettings(settings.Common.CustomDataReadWriteAttempts, settings.Common.CustomDataReadWriteDelayBetweenAttempts, logger);
            // The host's operations are wrapped once here and shared with the cash register
            // monitor.
            SharedOperationService = new SharedOperationService { BadOperationService = operations };
            OrderExternalDataClient = new OrderExternalDataClient(logger);
            GtinHandler = new GtinHandler(logger);

            // One tag mapper is shared by the order-item mapping, the child-modifier mapping and
            // the product mapping.
            var productTagMapper = new ProductTagMapper();
            // One order-type mapper is shared by OrderMapService and PastOrderMapper.
            var orderTypeMapper = new OrderTypeMapper(logger, settings.OrderTypeNames);
            OrderItemMapService = new OrderItemMapService(settings.TraceableProductTags, settings.Common.EmployeeMealGroupOptionName, productTagMapper, settings.Modifiers.SmartGrillName);
            OrderComboMapper = new OrderComboMapper();
            PaymentItemMapper = new PaymentItemMapper(logger, settings);
            // Built after the item, combo and payment mappers, which it takes.
            OrderMapService = new OrderMapService(OrderItemMapService, OrderComboMapper, PaymentItemMapper, orderTypeMapper, new OrderStatusMapper(),
                new PromoMapper(operations, logger), new TableMapper(), new GroupOrderDataMapper(operations, logger), logger);
            PastOrderMapper = new PastOrderMapper(PaymentItemMapper, orderTypeMapper, settings.Common.EmployeeMealGroupOptionName);

            // The combo client is built first because the provider, the price service and the
            // command processor's combo service all use this one client.
            ComboSpecificationClient = new ComboSpecificationClient(settings.ComboService.Url, settings.ComboService.CrmId, settings.ComboService.Password);
            ComboSpecificationProvider = new ComboSpecificationProvider(logger, ComboSpecificationClient);
            ComboOrderItemMapper = new ComboOrderItemMapper();
            PriceService = new PriceService(operations, logger, ComboSpecificationClient, settings, ComboOrderItemMapper);
            // Product mapping needs prices, so the PriceService must exist before this line.
            ProductMapService = new ProductMapService(operations, PriceService,
                new GroupModifierMapper(new ChildModifierMapper(productTagMapper, settings.Modifiers.SmartGrillName)),
                new ProductTypeMapper(), productTagMapper, settings.TraceableProductTags);
            ComboDataService = new ComboDataService(ComboSpecificationProvider, PriceService, logger);
            // One provider serves both the product cache component and the stop list service.
            ProductWithComboDataProvider = new ProductWithComboDataProvider(operations, ProductMapService, ComboDataService, logger);
            StopListMapService = new StopListMapService(ProductMapService, logger);
        }

        public SharedOperationService SharedOperationService { get; }

        public OrderExternalDataClient OrderExternalDataClient { get; }

        public GtinHandler GtinHandler { get; }

        public IOrderItemMapService OrderItemMapService { get; }

        public IOrderComboMapper OrderComboMapper { get; }

        public IPaymentItemMapper PaymentItemMapper { get; }

        public OrderMapService OrderMapService { get; }

        public IPastOrderMapper PastOrderMapper { get; }

        public IComboSpecificationClient ComboSpecificationClient { get; }

        public ComboSpecificationProvider ComboSpecificationProvider { get; }

        public IComboOrderItemMapper ComboOrderItemMapper { get; }

        public PriceService PriceService { get; }

        public ProductMapService ProductMapService { get; }

        public ComboDataService ComboDataService { get; }

        public ProductWithComboDataProvider ProductWithComboDataProvider { get; }

        public StopListMapService StopListMapService { get; }

        /// <summary>
        /// Only the product provider is disposed here.
        /// </summary>
        public void Dispose()
        {
            ProductWithComboDataProvider.Dispose();
        }
    }
}
