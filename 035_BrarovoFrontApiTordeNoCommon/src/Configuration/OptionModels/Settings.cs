using Brarovo.Front.Api.TordeNo.Common.Configuration.Attributes;

namespace Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels
{
    /// <summary>
    /// Предоставляет методы для работы с настройками плагина.
    /// </summary>
    public class Settings : ISettings
    {
        /// <summary>
        /// Основные настройки.
        /// </summary>
        public Common Common { get; }

        /// <summary>
        /// Настройки плагина связанные с интрефейсом.
        /// </summary>
        [CriticalPropsForShowInUi]
        public PluginSettings PluginSettings { get; }

        /// <summary>
        /// Упраление уточнением менеджера.
        /// </summary>
        public ManagerAuthorization ManagerAuthorization { get; }

        /// <summary>
        /// Типы оплаты.
        /// </summary>
        public PaymentTypes PaymentTypes { get; }

        /// <summary>
        /// Параметры возвратов.
        /// </summary>
        public PaymentRefundOptions PaymentRefundOptions { get; }

        /// <summary>
        /// Параметры работы с комбо.
        /// </summary>
        public ComboService ComboService { get; }

        /// <summary>
        /// Модификаторы.
        /// </summary>
        public Modifiers Modifiers { get; }

        /// <summary>
        /// Размеры.
        /// </summary>
        public Size Size { get; }

        /// <summary>
        /// Типы заказов.
        /// </summary>
        public OrderTypeNames OrderTypeNames { get; }

        /// <summary>
        /// Исключения.
        /// </summary>
        public Exceptions Exceptions { get; }

        /// <summary>
        /// Параметры удаления услуг.
        /// </summary>
        public ItemRemovalOptions ItemRemovalOptions { get; }

        /// <summary>
        /// Настройки меток товаров, значения которых подлежат проверке в рамках контроля.
        /// </summary>
        public string[] TraceableProductTags { get; }

        /// <summary>
        /// Группы прав доступа кассира.
        /// </summary>
        public string[] CashierPermissionCodes { get; }

        /// <summary>
        /// Группы прав доступа менеджера.
        /// </summary>
        public string[] ManagerPermissionCodes { get; }

        /// <summary>
        /// Параметры интеграции с операторами доставки.
        /// </summary>
        public DeliveryOperatorsOptions DeliveryOperatorsOptions { get; }

        /// <summary>
        /// Конфиг "Групп питания ФРС".
        /// </summary>
        public EmployeeMealGroupOptions EmployeeMealGroupOptions { get; }

        /// <summary>
        /// Настройки "Типы цен".
        /// </summary>
        public PriceCategories PriceCategories { get; }

        /// <summary>
        /// Паракметры Light-интеграции с Конфигуратором.
        /// </summary>
        public LightningConfigManagerIntegrationOptions LightningConfigManagerIntegrationOptions { get; }

        /// <summary>
        /// Настройки нефискальных оплат.
        /// </summary>
        public NonFiscalPaymentsOptions NonFiscalPayments { get; }

        /// <summary>
        /// Настройки удаленного запуска команд расширения через DTRunner.
        /// </summary>
        public DTRunnerOptions DTRunner { get; }

        /// <summary>
        /// Настройки журналирования событий.
        /// </summary>
        public EventLogging EventLogging { get; }

        /// <summary>
        /// Параметры предназначенные только для разработки.
        /// </summary>
        [IgnorePropsForValidation]
        public DevParams DevParams { get; }

        /// <summary>
        /// Настройки модулей плагина, для работы с лицензиями
        /// </summary>
        public PluginLicenseModuleIdentifiers PluginLicenseModuleIdentifiers { get; }

        /// <summary>
        /// Параметры УОЗ, избранное и КДС.
        /// </summary>
        public OrderOriginMappings OrderOriginMappings { get; }

        /// <summary>
        /// Параметры сервиса камерного наблюдения.
        /// </summary>
        public CVMService CVMService { get; }

        /// <summary>
        /// Every section is read once, here, and kept in a get-only property, so later changes to
        /// the configuration source are not seen by this instance. Each section or array is looked
        /// up under the name of the property it fills, so renaming a property also renames the
        /// configuration key it reads. DTRunner and NonFiscalPayments are the exception to matching
        /// type names: their keys come from the property names, not from DTRunnerOptions or
        /// NonFiscalPaymentsOptions. Lookups run in the order written, and any exception from the
        /// provider stops construction, so a section that is absent or invalid blocks creation of
        /// the whole settings object.
        /// </summary>
        public Settings(ICalvaraConfigurationProvider configurationProvider)
        {
            Common = configurationProvider.GetSection<Common>(nameof(Common));
            PluginSettings = configurationProvider.GetSection<PluginSettings>(nameof(PluginSettings));
            ManagerAuthorization = configurationProvider.GetSection<ManagerAuthorization>(nameof(ManagerAuthorization));
            PaymentTypes = configurationProvider.GetSection<PaymentTypes>(nameof(PaymentTypes));
            // PaymentRefundOptions, DeliveryOperatorsOptions, EmployeeMealGroupOptions and
            // NonFiscalPayments are read through GetComplexSection, which requires only a
            // reference type rather than a parameterless constructor, unlike GetSection.
            PaymentRefundOptions = configurationProvider.GetComplexSection<PaymentRefundOptions>(nameof(PaymentRefundOptions));
            ComboService = configurationProvider.GetSection<ComboService>(nameof(ComboService));
            Modifiers = configurationProvider.GetSection<Modifiers>(nameof(Modifiers));
            Size = configurationProvider.GetSection<Size>(nameof(Size));
            // The three string arrays are read with GetArray under their property names.
            TraceableProductTags = configurationProvider.GetArray(nameof(TraceableProductTags));
            OrderTypeNames = configurationProvider.GetSection<OrderTypeNames>(nameof(OrderTypeNames));
            Exceptions = configurationProvider.GetSection<Exceptions>(nameof(Exceptions));
            ItemRemovalOptions = configurationProvider.GetSection<ItemRemovalOptions>(nameof(ItemRemovalOptions));
            CashierPermissionCodes = configurationProvider.GetArray(nameof(CashierPermissionCodes));
            ManagerPermissionCodes = configurationProvider.GetArray(nameof(ManagerPermissionCodes));
            DeliveryOperatorsOptions = configurationProvider.GetComplexSection<DeliveryOperatorsOptions>(nameof(DeliveryOperatorsOptions));
            EmployeeMealGroupOptions = configurationProvider.GetComplexSection<EmployeeMealGroupOptions>(nameof(EmployeeMealGroupOptions));
            PriceCategories = configurationProvider.GetSection<PriceCategories>(nameof(PriceCategories));
            LightningConfigManagerIntegrationOptions = configurationProvider.GetSection<LightningConfigManagerIntegrationOptions>(nameof(LightningConfigManagerIntegrationOptions));
            DTRunner = configurationProvider.GetSection<DTRunnerOptions>(nameof(DTRunner));
            EventLogging = configurationProvider.GetSection<EventLogging>(nameof(EventLogging));
            // DevParams is loaded like any other section, even though the attribute on its
            // property excludes it from validation.
            DevParams = configurationProvider.GetSection<DevParams>(nameof(DevParams));
            PluginLicenseModuleIdentifiers = configurationProvider.GetSection<PluginLicenseModuleIdentifiers>(nameof(PluginLicenseModuleIdentifiers));
            OrderOriginMappings = configurationProvider.GetSection<OrderOriginMappings>(nameof(OrderOriginMappings));
            CVMService = configurationProvider.GetSection<CVMService>(nameof(CVMService));
            NonFiscalPayments = configurationProvider.GetComplexSection<NonFiscalPaymentsOptions>(nameof(NonFiscalPayments));
        }
    }
}
