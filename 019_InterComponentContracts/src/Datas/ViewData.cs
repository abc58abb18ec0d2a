using System.Collections.Generic;

using System;

using Entities.DirtyModels;
using Entities.Enums;

using InterComponentContracts.Dto;
using InterComponentContracts.Dto.Kitchen;

using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Dto.OrderHistory;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace InterComponentContracts.Datas
{
    /// <summary>
    /// Full snapshot of terminal screen state sent to the view; Copy must be kept in step with
    /// every field added here.
    /// </summary>
    public class ViewData : ComponentBase.Data
    {
        /// <summary>
        /// СОСТОЯНИЕ ТЕРМИНАЛА
        /// </summary>

        /// <summary>
        /// Сериализованные данные по терминалу
        /// </summary>
        public string SerializedTerminalData = string.Empty;
        /// <summary>
        /// Данные по сериализованным продуктам и их комбо опциям
        /// </summary>
        public string SerializedListOfProductsWithCombosData = string.Empty;
        /// <summary>
        /// Чек
        /// </summary>
        public string ReceiptLines = string.Empty;
        /// <summary>
        /// Номер заказа
        /// </summary>
        public string OrderNumber = string.Empty;
        /// <summary>
        /// ReceiptSelected is an int with no default, so it starts at zero.
        /// </summary>
        public int ReceiptSelected;
        /// <summary>
        /// Сотояние окна
        /// </summary>
        public WindowState WindowState;
        /// <summary>
        /// Всегда сверху
        /// </summary>
        public bool IsPosTopmost;
        /// <summary>
        /// Множитель для посетителей
        /// </summary>
        public int Multiplier { get; set; }
        /// <summary>
        /// Guid действия
        /// </summary>
        public Guid ActionGuid;
        /// <summary>
        /// Идентификатор менеджера
        /// </summary>
        public string ManagerId = string.Empty;
        /// <summary>
        /// Код менеджера
        /// </summary>
        public string ManagerCode = string.Empty;
        /// <summary>
        /// Сообщение об ошибке
        /// </summary>
        public string ErrorMsg = string.Empty;
        /// <summary>
        /// Сообщение о пин-коде
        /// </summary>
        public string PinCodeMsg = string.Empty;
        /// <summary>
        /// Скрыть строку ввода
        /// </summary>
        public bool HideInputString;
        /// <summary>
        /// Сообщение о подтверждении
        /// </summary>
        public string ConfirmMsg = string.Empty;
        /// <summary>
        /// Значок кассира
        /// </summary>
        public string CashierBadgeId = string.Empty;
        /// <summary>
        /// Итого в текущем заказе
        /// </summary>
        public int OrderTotal;
        /// <summary>
        /// Внесено
        /// </summary>
        public int Paid;
        /// <summary>
        /// Сдача
        /// </summary>
        public int Change;
        /// <summary>
        /// Сообщение контроллера
        /// </summary>
        public string Screen = string.Empty;
        /// <summary>
        /// Ведется отправка на головной
        /// </summary>
        public bool ScreenWaiting;
        /// <summary>
        /// Сообщение JSON с данными для аддитивного обновления экрана
        /// </summary>
        public string AdditionalScreen = string.Empty;
        /// <summary>
        /// Список имен
        /// </summary>
        public string ChooseNames = string.Empty;
        /// <summary>
        /// Выбор строки
        /// </summary>
        public string ChooseItemStr = string.Empty;
        /// <summary>
        /// Модификаторы продукта
        /// </summary>
        public List<string> ModificatorsDto = new List<string>();
        /// <summary>
        /// Акция продукта
        /// </summary>
        public List<string> PromoDto = new List<string>();
        /// <summary>
        /// Стоп-лист
        /// </summary>
        public string StopListLines = string.Empty;
        /// <summary>
        /// Разрешено стоп-листом
        /// </summary>
        public string AllowedStopListCombosList = string.Empty;
        /// <summary>
        /// Разрешено возвратом
        /// </summary>
        public string AllowedStornoCombosList = string.Empty;
        /// <summary>
        /// Разрешено по ценовой категории
        /// </summary>
        public Dictionary<PriceCategory, string> AllowedPriceCategoriesCombosLists = new Dictionary<PriceCategory, string>();
        /// <summary>
        /// Доп. блюда вне стоп-листа
        /// </summary>
        public string AdditionalStopProductsList = string.Empty;

        /// <summary>
        /// Типы фильтрации стоп-листа
        /// </summary>
        public StopListFilterTypes StopListFilterTypes;
        /// <summary>
        /// Отображаемые элементы стоп-листа в json-may
        /// </summary>
        public string DisplayedStopListItemsSerialized = string.Empty;
        /// <summary>
        /// Буфер обмена выполеннных заказов
        /// </summary>
        public string AllProductLines = string.Empty;
        /// <summary>
        /// Дата обновления стоп-листа
        /// </summary>
        public DateTime StopListLastUpdate = DateTime.MinValue;
        /// <summary>
        /// Прошлые заказы
        /// </summary>
        public PastOrderDto[] PastOrders = Array.Empty<PastOrderDto>();
        /// <summary>
        /// Идентификаторы выбранных стоп-листов
        /// </summary>
        public List<string> SelectedStopListItemsId = new List<string>();
        /// <summary>
        /// Набор идентификаторов провайдеров возвратов нефискальных платежей
        /// </summary>
        public List<string> WriteOffPaymentTypes { get; set; } = new List<string>();

        /// <summary>
        /// Идентификатор выбранного провайдера возврата нефискального платежа
        /// </summary>
        public string WriteOffPaymentTypeSelected { get; set; } = string.Empty;
        /// <summary>
        /// Включен ли режим возврата товара
        /// </summary>
        public bool IsWriteOffMode { get; set; }
        /// <summary>
        /// Включен ли режим возврата продукта
        /// </summary>
        public bool IsStornoProductMode { get; set; }
        /// <summary>
        /// Включен ли режим приема нефискальных платежей
        /// </summary>
        public bool IsNonFiscalPaymentMode { get; set; }
        /// <summary>
        /// Заказы на возврат
        /// </summary>
        public string StornoOrders = string.Empty;
        /// <summary>
        /// Активный терминал бадди
        /// </summary>
        public string ActiveBumpTerminalSerialized = string.Empty;
        /// <summary>
        /// Терминалы бадди
        /// </summary>
        public string BumpTerminalsSerialized = string.Empty;
        /// <summary>
        /// Статус загрузки бадди
        /// </summary>
        public string BumpLoadStatusSerialized = string.Empty;

        // TordeNoServer::20.1::PrintChequeOrder::start
        public string PrintChequeOrders = string.Empty;
        // TordeNoServer::20.1::PrintChequeOrder::stop
        // TordeNoServer::20.1::PointsOfSale::start
        public string PointsOfSale = string.Empty;
        // TordeNoServer::20.1::PointsOfSale::stop
        // TordeNoServer::20.2::IsPreOrder::start
        public OrderState OrderState;
        // TordeNoServer::20.2::IsPreOrder::stop
        // 20.2::ReportText::start
        public string ReportText = string.Empty;
        // 20.2::ReportText::stop
        public EmployeeTabNumberResult EmployeeTabNumberData { get; set; } = new EmployeeTabNumberResult();
        /// <summary>
        /// DefaultScreen, DriveThruScreen and Photo start empty and are copied like the other
        /// strings.
        /// </summary>
        public string DefaultScreen = string.Empty;
        public string DriveThruScreen = string.Empty;
        public string Photo = string.Empty;
        // TordeNoServer::21.0::MultiOrder::start
        public bool MultiOrder;
        // TordeNoServer::21.0::MultiOrder::stop
        // TordeNoServer::21.0::MobileOrders::start
        public string MobileScreen = string.Empty;
        // TordeNoServer::21.0::MobileOrders::stop
        public CashWorkingModes CashWorkingMode { get; set; }
        // TordeNoServer::21.0::ModifierGrouping::start
        public DeliveryInfo DeliveryInfo { get; set; } = new DeliveryInfo();
        // TordeNoServer::21.0::ModifierGrouping::stop
        public string Email = string.Empty;
        public string Phone = string.Empty;
        // TordeNoServer::22.0 SimplifiedRepresentation::start
        public bool NeedReloadConfigurationData;
        // TordeNoServer::22.0 SimplifiedRepresentation::stop
        public string AuthState = string.Empty;
        public string AuthField = string.Empty;
        public string StornoOrderNum = string.Empty;
        public string PrintChequeOrderNum = string.Empty;
        // ChooseNames::start
        public bool IsDtRunnerButtonBlocked { get; set; }
        public DateTime? OrderCreationTime { get; set; }
        public DateTime? PaymentBeginningTime { get; set; }
        public string ProductInfoText = string.Empty;
        /// <summary>
        /// ProductInfoImage has no default, so it stays null until set, unlike the string fields.
        /// </summary>
        public byte[] ProductInfoImage;
        public string ChooseComboData = string.Empty;

        /// <summary>
        /// Статус начисления или списания баллов лояльности
        /// </summary>
        public LoyaltyPointsStatus LoyaltyPointsStatus { get; set; }

        /// <summary>
        /// Заголовок окна оплаты
        /// </summary>
        public string WindowTenderTitle { get; set; } = string.Empty;

        /// <summary>
        /// Данные выбора нефискального платежа
        /// </summary>
        public string ChooseNonFiscalPaymentData { get; set; } = string.Empty;

        /// <summary>
        /// Данные выбора монитора кухни
        /// </summary>
        public string KitchenMonitorSelectionData { get; set; } = string.Empty;

        /// <summary>
        /// Маркер необходимости отображения кода в таблице продуктов
        /// </summary>
        public bool ShowCode { get; set; }

        /// <summary>
        /// Просроченные кухонные заказы
        /// </summary>
        public ExpiredKitchenOrderDto[] ExpiredKitchenOrders { get; set; } = Array.Empty<ExpiredKitchenOrderDto>();
        
        // ChooseNames::stop
        
        public override void Copy(ComponentBase.Data data)
        {
            // Lists, arrays, dictionaries and objects below are copied by reference, so the copy
            // shares them with the source. Later changes to either side show in both.
            SerializedTerminalData = ((ViewData)data).SerializedTerminalData;
            SerializedListOfProductsWithCombosData = ((ViewData)data).SerializedListOfProductsWithCombosData;
            ReceiptLines = ((ViewData)data).ReceiptLines;
            OrderNumber = ((ViewData)data).OrderNumber;
            // ReceiptSelected is copied even though it has no doc comment of its own.
            ReceiptSelected = ((ViewData)data).ReceiptSelected;
            WindowState = ((ViewData)data).WindowState;
            IsPosTopmost = ((ViewData)data).IsPosTopmost;
            ActionGuid = ((ViewData)data).ActionGuid;
            ManagerId = ((ViewData)data).ManagerId;
            ManagerCode = ((ViewData)data).ManagerCode;
            ErrorMsg = ((ViewData)data).ErrorMsg;
            PinCodeMsg = ((ViewData)data).PinCodeMsg;
            HideInputString = ((ViewData)data).HideInputString;
            ConfirmMsg = ((ViewData)data).ConfirmMsg;
            CashierBadgeId = ((ViewData)data).CashierBadgeId;
            OrderTotal = ((ViewData)data).OrderTotal;
            Paid = ((ViewData)data).Paid;
            Change = ((ViewData)data).Change;
            Screen = ((ViewData)data).Screen;
            ScreenWaiting = ((ViewData)data).ScreenWaiting;
            AdditionalScreen = ((ViewData)data).AdditionalScreen;
            ChooseNames = ((ViewData)data).ChooseNames;
            ChooseItemStr = ((ViewData)data).ChooseItemStr;
            // ModificatorsDto and PromoDto become the source's list instances, not new lists.
            ModificatorsDto = ((ViewData)data).ModificatorsDto;
            PromoDto = ((ViewData)data).PromoDto;
            StopListLines = ((ViewData)data).StopListLines;
            AllowedStopListCombosList = ((ViewData)data).AllowedStopListCombosList;
            AllowedStornoCombosList = ((ViewData)data).AllowedStornoCombosList;
            // The dictionary is shared with the source after Copy, not cloned.
            AllowedPriceCategoriesCombosLists = ((ViewData)data).AllowedPriceCategoriesCombosLists;
            AdditionalStopProductsList = ((ViewData)data).AdditionalStopProductsList;
            StopListFilterTypes = ((ViewData)data).StopListFilterTypes;
            DisplayedStopListItemsSerialized = ((ViewData)data).DisplayedStopListItemsSerialized;
            AllProductLines = ((ViewData)data).AllProductLines;
            StopListLastUpdate = ((ViewData)data).StopListLastUpdate;
            // PastOrders is shared as the same array, so element changes show on both sides.
            PastOrders = ((ViewData)data).PastOrders;
            SelectedStopListItemsId = ((ViewData)data).SelectedStopListItemsId;
            WriteOffPaymentTypes = ((ViewData)data).WriteOffPaymentTypes;
            WriteOffPaymentTypeSelected = ((ViewData)data).WriteOffPaymentTypeSelected;
            IsWriteOffMode = ((ViewData)data).IsWriteOffMode;
            IsStornoProductMode = ((ViewData)data).IsStornoProductMode;
            IsNonFiscalPaymentMode = ((ViewData)data).IsNonFiscalPaymentMode;
            StornoOrders = ((ViewData)data).StornoOrders;
            ActiveBumpTerminalSerialized = ((ViewData)data).ActiveBumpTerminalSerialized;
            BumpTerminalsSerialized = ((ViewData)data).BumpTerminalsSerialized;
            BumpLoadStatusSerialized = ((ViewData)data).BumpLoadStatusSerialized;
            // TordeNoServer::20.1::PrintChequeOrder::start
            PrintChequeOrders = ((ViewData)data).PrintChequeOrders;
            // TordeNoServer::20.1::PrintChequeOrder::stop
            // TordeNoServer::20.1::PointsOfSale::start
            PointsOfSale = ((ViewData)data).PointsOfSale;
            // TordeNoServer::20.1::PointsOfSale::stop
            // TordeNoServer::20.2::IsPreOrder::start
            OrderState = ((ViewData)data).OrderState;
            // TordeNoServer::20.2::IsPreOrder::stop
            ReportText = ((ViewData)data).ReportText;
            // EmployeeTabNumberData is copied by reference, so it replaces the instance this
            // object was created with.
            EmployeeTabNumberData = ((ViewData)data).EmployeeTabNumberData;
            DefaultScreen = ((ViewData)data).DefaultScreen;
            DriveThruScreen = ((ViewData)data).DriveThruScreen;
            Photo = ((ViewData)data).Photo;
            // TordeNoServer::21.0::MultiOrder::start
            MultiOrder = ((ViewData)data).MultiOrder;
            // TordeNoServer::21.0::MultiOrder::stop
            // TordeNoServer::21.0::MobileOrders::start
            MobileScreen = ((ViewData)data).MobileScreen;
            // TordeNoServer::21.0::MobileOrders::stop
            CashWorkingMode = ((ViewData)data).CashWorkingMode;
            // TordeNoServer::21.0::ModifierGrouping::start
            DeliveryInfo = ((ViewData)data).DeliveryInfo;
            // TordeNoServer::21.0::ModifierGrouping::stop
            Email = ((ViewData)data).Email;
            Phone = ((ViewData)data).Phone;
            // TordeNoServer::22.0 SimplifiedRepresentation::start
            NeedReloadConfigurationData = ((ViewData)data).NeedReloadConfigurationData;
            // TordeNoServer::22.0 SimplifiedRepresentation::stop
            AuthState = ((ViewData)data).AuthState;
            AuthField = ((ViewData)data).AuthField;
            StornoOrderNum = ((ViewData)data).StornoOrderNum;
            PrintChequeOrderNum = ((ViewData)data).PrintChequeOrderNum;
            // ChooseNames::start
            IsDtRunnerButtonBlocked = ((ViewData)data).IsDtRunnerButtonBlocked;
            // The nullable times are copied as they are, so a null from the source clears the
            // value here.
            OrderCreationTime = ((ViewData)data).OrderCreationTime;
            PaymentBeginningTime = ((ViewData)data).PaymentBeginningTime;
            ProductInfoText = ((ViewData)data).ProductInfoText;
            // The byte array is shared, not duplicated; writing into it changes the source's image
            // as well.
            ProductInfoImage = ((ViewData)data).ProductInfoImage;
            ChooseComboData = ((ViewData)data).ChooseComboData;
            LoyaltyPointsStatus = ((ViewData)data).LoyaltyPointsStatus;
            WindowTenderTitle = ((ViewData)data).WindowTenderTitle;
            // Multiplier is copied here near the end, though it is declared near the top of the
            // class.
            Multiplier = ((ViewData)data).Multiplier;
            ChooseNonFiscalPaymentData = ((ViewData)data).ChooseNonFiscalPaymentData;
            KitchenMonitorSelectionData = ((ViewData)data).KitchenMonitorSelectionData;
            ShowCode = ((ViewData)data).ShowCode;
            // ExpiredKitchenOrders shares the source's array, so its elements are not cloned.
            ExpiredKitchenOrders = ((ViewData)data).ExpiredKitchenOrders;
            // ChooseNames::stop
        }
    }
}
