using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Configuration.Attributes;

namespace Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels
{
    /// <summary>
    /// Flat section read by property name; a name missing from the file keeps the type default,
    /// false, 0 or null.
    /// </summary>
    public class Common
    {
        public bool PerformanceLogEnabled { get; set; }

        public bool SystemLoadLogEnabled { get; set; }

        public bool UsingGPUEnabled { get; set; }

        public PrintType PrintType { get; set; }

        public OrderOriginTypes OrderOrigin { get; set; }

        public string LocatorDepartmentName { get; set; }

        public string DefaultSauceName { get; set; }

        public string DefaultScreen { get; set; }

        public string ReportsPath { get; set; }

        public int CashSumLimit { get; set; }

        public int MaxStornoDays { get; set; }

        public int CashRegisterGetStatusTimeoutInMinutes { get; set; }

        public string HappyHourDiscountName { get; set; }

        public string MobileOrderOriginName { get; set; }

        public bool CashDrawerIsOpenedCheckEnabled { get; set; }

        public bool DiagnosticModeEnabled { get; set; }

        public string TrayName { get; set; }

        public string PackageName { get; set; }

        public string PackageTrayOptionName { get; set; }

        public string NeedSauce { get; set; }

        public bool LocatorForTakeOutEnabled { get; set; }

        /// <summary>
        /// Адрес для сервиса фотографий
        /// </summary>
        public string PhotoServiceUrl { get; set; }

        /// <summary>
        /// Название устройства камеры в front.config
        /// </summary>
        public string CameraName { get; set; }

        /// <summary>
        /// Показывать или нет мышку для сенсора
        /// </summary>
        public bool ShowCursor { get; set; }

        /// <summary>
        /// Всегда сверху показывать LL поверх iiko-окна
        /// </summary>
        public bool AlwaysOnTop { get; set; }

        /// <summary>
        /// Таймаут между ошибками сервиса фотографий 
        /// </summary>
        public int PhotoServiceErrorTimeout { get; set; }

        /// <summary>
        /// Если true, то автоматическая отработка с сервисом камер, иначе просто тепловизор работает
        /// </summary>
        public bool IsPhotoServiceActive { get; set; }

        public bool StornoPartialNumberSearchEnabled { get; set; }

        public int ReceiptCopyPeriodInDays { get; set; }

        public bool ReceiptCopyPartialNumberSearchEnabled { get; set; }

        public bool AutoCloseAndOpenFiscalSessionEnabled { get; set; }

        public int MainTerminalConnectionTimeout { get; set; }

        public int MaximalPluginNotAvailableTime { get; set; }

        public int MinimalPluginNotAvailableTime { get; set; }

        public int CustomDataServiceConnectionTimeout { get; set; }

        public string MainTerminalName { get; set; }

        /// <summary>
        /// A seconds value, judging by the name; callers decide how it is used.
        /// </summary>
        public int MenuTimeoutSeconds { get; set; }

        /// <summary>
        /// Префикс ручного ввода сотрудника
        /// </summary>
        [IgnorePropsForValidation]
        public string EmployeePersonalIdPrefix { get; set; }

        /// <summary>
        /// Код товара заглушки в номенклатуре
        /// </summary>
        public string DeliveryDefaultProductStubCode { get; set; }

        /// <summary>
        /// количество разрядов для внутреннего номера клиента
        /// </summary>
        public int InternalNumberCount { get; set; }

        public bool ComboAutoAssemblingProposalEnabled { get; set; }

        public bool QRScanningPromptEnabled { get; set; }

        public string QRScanningPromptMessage { get; set; }

        public bool EmployeeMealChangeSizeButtonsEnabled { get; set; }

        public string EmployeeMealGroupOptionName { get; set; }

        public bool DispalyingProductsNotInPriceListEnabled { get; set; }

        public string ModifierCodePattern { get; set; }

        /// <summary>
        /// Если true, то из базы LL удаляются незакрытые оплатой заказы, создаётся/ открывается смена, если их создали до создания/открытия смены
        /// </summary>
        public bool DeletingHungOrdersOnCashierLogOutEnabled { get; set; }

        /// <summary>
        /// Количество попыток для чтения и записи CustomData
        /// </summary>
        public int CustomDataReadWriteAttempts { get; set; }

        /// <summary>
        /// Задержка между попытками чтения/записи CustomData
        /// </summary>
        public int CustomDataReadWriteDelayBetweenAttempts { get; set; }

        public bool SmallComboAutoAssemblingProposalEnabled { get; set; }

        /// <summary>
        /// Экран маленького комбо "С собой"
        /// </summary>
        public string CreateSmallComboScreenToGo { get; set; }

        /// <summary>
        /// Если true, то при печати чека ЛЛ отправляет нефискальный запрос на печать чека с атрибутом OmitLogo
        /// </summary>
        public bool NonFiscalChequePrintEnabled { get; set; }

        public bool LoyaltyPointsEnabled { get; set; }

        public int KdsBalancerConnectionTimeoutInSeconds { get; set; }

        public int LookingForAutoClosedMOPOrdersTimeGap { get; set; }

        public int MiniORBExpiredOrderTime { get; set; }
    }
}
