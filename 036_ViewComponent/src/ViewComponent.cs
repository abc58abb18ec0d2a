/*
 * Builds the point-of-sale screen (a main window plus an optional modal) from XML screen and code
 * configuration and from data the controller pushes in, and turns UI presses into command strings
 * for the controller. The public Condition/Action method pairs form a small state machine.
 * ViewUpdateAction refreshes caches from the inbound fields, InternalViewUpdate picks a window and
 * modal from WindowState, and ViewAction serializes them into SerializedAction.
 * InputUserActionAction decodes SerializedInput and routes the press by WindowState and open
 * modal; each handler either redraws or sets ControllerUserAction and moves ComponentState to
 * SendUserActionToController. While SerializedAction is non-empty, only OutputActionCondition
 * holds, so a built screen must be handed on and cleared before any further update or input is
 * handled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ComponentBase;
using static Entities.Constants;
using Entities.DirtyModels;
using Entities.Enums;
using Entities.Models;
using InterComponentContracts.Dto;
using InterComponentContracts.Dto.Combo;
using InterComponentContracts.Dto.Kitchen;
using InterComponentContracts.Dto.Order;
using InterComponentContracts.Models;
using NLog;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Configuration;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Dto;
using Brarovo.Front.Api.TordeNo.Common.Dto.OrderHistory;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Common.Perfromance;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using ViewComponent.Factories;
using ViewComponent.Helpers;
using ViewComponent.Input;
using ViewComponent.Input.ReturnsActionAndState;
using ViewComponent.Input.SimpleNonState;
using ViewComponent.Messages;
using ViewComponent.Services;
using ViewComponent.View;
using Window = Brarovo.Front.Api.TordeNo.Common.Windows.Window;

namespace ViewComponent
{
    /// <summary>
    /// The component holds all view state between calls. Window builders read the public fields
    /// that the controller fills, and input handlers write ControllerUserAction. Nearly every
    /// handler ends in one of three ways: it redraws through InternalViewUpdate or ViewAction, it
    /// hands a command to SetActionAndSendToController, or it applies an ActionAndState returned by
    /// a helper class.
    /// </summary>
    public class ViewComponent : Component
    {
        /// <summary>
        /// One logger is shared by all instances and passed on to the window helpers and input
        /// processors built here.
        /// </summary>
        private static readonly ILogger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// WaitForInitView is set by InitComponent. WaitForViewUpdateOrUserAction is the idle state
        /// in which input is accepted. SendUserActionToController means ControllerUserAction holds
        /// a finished command that OutputControllerUserActionCondition will let through.
        /// </summary>
        public enum States
        {
            WaitForInitView = 0,
            WaitForViewUpdateOrUserAction = WaitForInitView + 1,
            SendUserActionToController = WaitForViewUpdateOrUserAction + 1,
        }

        /// <summary>
        /// Every transition made through this property is logged at trace level. The condition
        /// methods compare against this value to decide which message may run next.
        /// </summary>
        private States ComponentState
        {
            get
            {
                return componentState;
            }
            set
            {
                Log.Trace("New component state: {@ComponentState}", value);
                componentState = value;
            }
        }

        /// <summary>
        /// Selects which builder SwitchStateMakeWindowAndModal runs and how input is routed.
        /// ProcessOfferInfoInput and ProcessBlockedCheckoutInput write the backing field directly,
        /// so those two changes are not traced.
        /// </summary>
        public WindowState WindowState
        {
            get
            {
                return windowState;
            }
            set
            {
                Log.Trace("New windows state: {@WindowsState}", value);
                windowState = value;
            }
        }

        /// <summary>
        /// A newline-separated list that IsProductEnabled scans outside storno and write-off modes.
        /// A combo button stays enabled only if some line begins with its code, a space and its
        /// combo size.
        /// </summary>
        public string AllowedStopListCombosList { get; set; }

        /// <summary>
        /// The list consulted in place of AllowedStopListCombosList while IsStornoProductMode or
        /// IsPosInWriteOffMode is set. Prefix matching works the same way.
        /// </summary>
        public string AllowedStornoCombosList { get; set; }

        /// <summary>
        /// Serialized status handed unchanged to BumpLoadStatusWindowFactory when WindowState is
        /// BumpShowLoadStatus.
        /// </summary>
        public string BumpLoadStatusSerialized { get; set; }

        /// <summary>
        /// Options shown by the WriteOffSelectType modal. The write-off input processor checks the
        /// pressed entry against this list.
        /// </summary>
        public List<string> WriteOffPaymentTypes { get; set; }

        /// <summary>
        /// The processor for WriteOffSelectType updates the backing field by reference, so this
        /// property and writeOffPaymentTypeSelected always agree. WriteOffFinishYesNo passes the
        /// value on when the write-off is completed.
        /// </summary>
        public string WriteOffPaymentTypeSelected
        {
            get
            {
                return writeOffPaymentTypeSelected;
            }

            set
            {
                writeOffPaymentTypeSelected = value;
            }
        }

        /// <summary>
        /// Turns off the stop-list check and switches combo checks to AllowedStornoCombosList in
        /// IsProductEnabled. In FunctionWindow it shows the button that cancels write-off.
        /// </summary>
        public bool IsPosInWriteOffMode { get; set; }

        /// <summary>
        /// Besides the effects of write-off mode, this flag also skips the required-ingredient
        /// check and shows the button that cancels the refund.
        /// </summary>
        public bool IsStornoProductMode { get; set; }

        /// <summary>
        /// Only decides whether FunctionWindow shows the button for leaving non-fiscal mode. It is
        /// also shown in the cashier header.
        /// </summary>
        public bool IsNonFiscalPaymentMode { get; set; }

        /// <summary>
        /// Body text for the report, offer-info and LoadStateUI modals. ProcessReportInput receives
        /// it as well.
        /// </summary>
        public string ReportText { get; set; }

        public EmployeeTabNumberResult EmployeeTabNumberData { get; set; }

        /// <summary>
        /// Receipts, photos, orders, offset, state and countChanged for the drive-thru list.
        /// DriveThruWindow reads it, and ViewUpdateAction reads countChanged to start an automatic
        /// refresh.
        /// </summary>
        public DriveThruScreen DriveThruScreen { get; set; }

        /// <summary>
        /// A Base64 image placed under the tender block.
        /// </summary>
        public string Photo { get; set; }

        public bool MultiOrder { get; set; }

        /// <summary>
        /// Payload for the mobile-order and cancelled-mobile-order modals.
        /// </summary>
        public MobileScreenData MobileScreenData { get; set; }

        public CashWorkingModes CashWorkingMode { get; set; }

        /// <summary>
        /// Passed to the product price service, the HID processor and the error processor so that
        /// each of them can act on delivery mode.
        /// </summary>
        private bool IsDeliveryMode => CashWorkingMode == CashWorkingModes.Delivery;

        public DeliveryInfo DeliveryInfo { get; set; }

        /// <summary>
        /// A one-shot flag. ShowSpinner sets it and ShowSpinnerModalIfNeeded clears it after
        /// showing a single spinner frame.
        /// </summary>
        private bool ShowSpinnerModal { get; set; }

        /// <summary>
        /// When DT runner is enabled and this is true, FunctionWindow also lists "РаннерАр" as a
        /// specific type, so the button is drawn differently instead of being hidden.
        /// </summary>
        public bool IsDtRunnerButtonBlocked { get; set; }

        /// <summary>
        /// Decides which loyalty button TenderWindow shows in place of "ЛояльностьСписатьБаллы":
        /// that button, its cancel twin, or an empty slot.
        /// </summary>
        public LoyaltyPointsStatus LoyaltyPointsStatus { get; set; }

        /// <summary>
        /// Used as the tender title, and the title of the "ЭкранПередачи" screen, only when loyalty
        /// points are enabled and this text is not blank.
        /// </summary>
        public string WindowTenderTitle { get; set; }

        /// <summary>
        /// The serialized TwoWindows produced by ViewAction. An empty value means nothing is
        /// waiting, and every condition method except OutputActionCondition requires it to be
        /// empty.
        /// </summary>
        public string SerializedAction { get; set; }

        public string AuthState { get; set; }

        public string AuthField { get; set; }

        public bool ShowCode { get; set; }

        /// <summary>
        /// Shared search and selection state for refunds. The same instance is read by the modal
        /// factories and changed by the input processors across many frames.
        /// </summary>
        public StornoFeature Storno { get; } = new StornoFeature();

        /// <summary>
        /// The print-cheque counterpart of Storno. Its search parameters are passed by reference to
        /// the input processors that edit them.
        /// </summary>
        public PrintChequeFeature PrintCheque { get; } = new PrintChequeFeature();

        /// <summary>
        /// XML for CashTerminalData. It is deserialized again on every view update when not blank.
        /// </summary>
        public string SerializedTerminalData = string.Empty;

        /// <summary>
        /// XML product list. MainWindow deserializes it only when the text differs from
        /// cachedSerializedProducts.
        /// </summary>
        public string SerializedListOfProducts = string.Empty;

        /// <summary>
        /// XML for CombinedInput. It carries the plain, modal and receipt actions together with the
        /// ActionGuid of a single UI event.
        /// </summary>
        public string SerializedInput = string.Empty;

        /// <summary>
        /// The plain button press from the last CombinedInput. Many handlers read this field
        /// instead of their input argument.
        /// </summary>
        private string userAction = string.Empty;

        /// <summary>
        /// The button pressed inside a modal. It is checked against the registered grid names,
        /// except for "ExecuteResult" replies.
        /// </summary>
        private string modalUserAction = string.Empty;

        /// <summary>
        /// A receipt line action. It takes priority over userAction, and the literal "empty" counts
        /// as none.
        /// </summary>
        private string receiptAction = string.Empty;

        /// <summary>
        /// Taken from each input and written into each serialized frame and performance log entry,
        /// so that a rendered frame can be matched with the press that caused it.
        /// </summary>
        public Guid ActionGuid = Guid.Empty;

        /// <summary>
        /// The command for the controller: a keyword followed by space-separated arguments, for
        /// example "AddTender 5000" or "DeleteProduct 2".
        /// </summary>
        public string ControllerUserAction = string.Empty;

        public string ReceiptLines = string.Empty;

        /// <summary>
        /// Shortened by ViewHelper.LimitOrderNumber to settings.Common.InternalNumberCount before
        /// it reaches the receipt.
        /// </summary>
        public string OrderNumber = string.Empty;

        /// <summary>
        /// When not empty on a view update, a ChooseItem modal is rebuilt from this text.
        /// </summary>
        public string ChooseItemStr = string.Empty;

        /// <summary>
        /// An XML array of ComboChooseDto that is shown when WindowState is ChooseCombo.
        /// </summary>
        public string ChooseComboData = string.Empty;

        /// <summary>
        /// An XML string array of non-fiscal payment types for the ChooseNonFiscalPayment picker.
        /// </summary>
        public string ChooseNonFiscalPaymentData = string.Empty;

        public string KitchenMonitorSelectionData = string.Empty;

        /// <summary>
        /// Copied onto the window on every InternalViewUpdate.
        /// </summary>
        public bool IsPosTopmost = true;

        /// <summary>
        /// Pre-filled into the badge-number entry modal.
        /// </summary>
        public string CashierBadgeId = string.Empty;

        /// <summary>
        /// The order history list. selectedPastOrder indexes it, and the history buttons keep that
        /// index between 0 and Length - 1.
        /// </summary>
        public PastOrderDto[] PastOrders = Array.Empty<PastOrderDto>();

        /// <summary>
        /// Button name to command map loaded from configuration. Function-screen presses found here
        /// go to ProcessCommandInput.
        /// </summary>
        private Dictionary<string, string> buttonsWithCommands = new Dictionary<string, string>();

        // Выбранные со стоп листа пункты
        public List<string> SelectedStopListItemsId = new List<string>();

        /// <summary>
        /// Backing field for ComponentState. Always change it through the property so that the
        /// transition is logged.
        /// </summary>
        private States componentState;

        /// <summary>
        /// Replaced on each update from SerializedTerminalData. FunctionWindow reads the cashier
        /// login, the cash register day status and KDS balancer availability from it.
        /// </summary>
        private CashTerminalData terminalData;

        /// <summary>
        /// Amount text shared by reference with the payment and write-off wait factories.
        /// MakePaymentWaitModal takes it from the second word of ScreenName.
        /// </summary>
        private string paymentSum = string.Empty;

        /// <summary>
        /// The amount typed on the tender screen in minor units, so 10000 is shown as 100.00. It is
        /// cleared after every command sent to the controller.
        /// </summary>
        private int tenderValue = 0;

        private int tenderMultiplier = 0;

        /// <summary>
        /// Helpers for numeric pin entry, authorization, badge number, employee tab number and
        /// kitchen monitor selection. All of them are built from loadedScreens in
        /// ReadConfigurationData and rebuilt when the configuration is reloaded.
        /// </summary>
        private PinCode pinCode;

        private AuthWindow authWindow;

        private CashierNumberWindow cashierNumberWindow;

        private EmployeeTabNumber employeeTabNumber;

        private MultipleKitchenMonitor multipleKitchenMonitor;

        /// <summary>
        /// Special modals. A non-null field means that modal is open. CreateSpecialModalsIfNotNull
        /// lets the last non-null one win the frame, while ProcessModalUserActionInput routes input
        /// to the first non-null one in the same field order.
        /// </summary>
        private Sauces sauceModal;

        private Promos promoModal;

        private ChooseItem chooseItem;

        private ScreenSelection screenSelection;

        private GenericChooseItem<ComboChooseDto> chooseCombo;

        private GenericChooseItem<string> chooseOrderOrigin;

        private GenericChooseItem<string> chooseNonFiscalPayment;

        /// <summary>
        /// Price overlay on the product grid. The toggles in ProcessProductInputs keep it and
        /// showInfo from both being true, and ProcessCommonInput resets it before every input.
        /// </summary>
        private bool showPrices;

        /// <summary>
        /// Marks product buttons with "ИНФО". In this mode a product press asks for product
        /// information instead of adding the product.
        /// </summary>
        private bool showInfo;

        /// <summary>
        /// Toggled by "ЭкранЛП" and copied onto every NormalWindow built here.
        /// </summary>
        private bool receiptLeft;

        /// <summary>
        /// The text being typed on keyboard screens. It is also the stop-list filter text and the
        /// mobile order search text.
        /// </summary>
        private string keyboardText;

        private bool keyboardCapsLock;

        /// <summary>
        /// Keyboard layout index. "КЛВENGRUS" flips it between 0 and 1, and the stop-list screen
        /// starts at 1.
        /// </summary>
        private byte keyboardLanguage;

        /// <summary>
        /// The selected field on the electronic receipt keyboard: 0 is the phone field and 1 is the
        /// e-mail field, which allows spaces and the extra symbols.
        /// </summary>
        private byte keyBlockSelectedButton;

        /// <summary>
        /// When false, the next render of the stop-list management screen reuses bufferReceipt
        /// instead of rebuilding it. FunctionWindow sets it back to true after every render.
        /// </summary>
        private bool receiptRefresh;

        /// <summary>
        /// The quantity multiplier shown in the header and the receipt, starting at -1. It is also
        /// passed to the sauce modal.
        /// </summary>
        public int Multiplier;

        /// <summary>
        /// The size chosen with the size buttons, or empty. It is added to the next product command
        /// and then cleared by any command sent to the controller.
        /// </summary>
        private string sizePortion;

        /// <summary>
        /// The count of receipt rows written by each receipt factory call.
        /// ProcessActionDeleteProduct checks ReceiptSelected against it.
        /// </summary>
        private int receiptItems;

        private int selectedPastOrder;

        /// <summary>
        /// Maps report buttons to report ids. ProcessReportCodeInput sends the id to the
        /// controller.
        /// </summary>
        private Dictionary<string, string> buttonsReportCodes = new Dictionary<string, string>();

        /// <summary>
        /// A cache of the deserialized product list, keyed by its re-serialized text in
        /// cachedSerializedProducts, so that the XML is not parsed on every render.
        /// </summary>
        private ProductDto[] cachedProducts = Array.Empty<ProductDto>();

        private string cachedSerializedProducts = string.Empty;

        public ExpiredKitchenOrderDto[] ExpiredKitchenOrders = Array.Empty<ExpiredKitchenOrderDto>();

        /// <summary>
        /// Holds modifier state for the grill (ingredients) screen. It is loaded from
        /// ModificatorsDto on every update and reset when that list is empty.
        /// </summary>
        private readonly GrillMenuData grillMenuData;

        /// <summary>
        /// Holds modifier state for the "БезМодификатор" and "ДопМодификатор" overlay screens, fed
        /// from the same ModificatorsDto.
        /// </summary>
        private readonly ModificatorsMenuData modificatorsMenuData;

        /// <summary>
        /// Promotions decoded from PromosDto on every update. The promo modals and the QR
        /// processors read them.
        /// </summary>
        private readonly List<QrInfo> promos;

        /// <summary>
        /// Root of the screen configuration. Its "screen", "function", "tender" and "additional"
        /// children are looked up by their name attribute.
        /// </summary>
        private XElement loadedScreens;

        /// <summary>
        /// Button-to-code configuration. Each "btn" element may hold a "code" child whose
        /// attributes mark size, happy hour and combo data.
        /// </summary>
        private XElement loadedCodes;

        /// <summary>
        /// The last built main window. Modal-only window states keep it so that the modal is drawn
        /// over the previous screen.
        /// </summary>
        private Window window;

        /// <summary>
        /// Reset to null at the start of each InternalViewUpdate and then set at most once per
        /// source, with later assignments winning.
        /// </summary>
        private ModalWindow modal;

        private readonly Settings settings;

        private readonly PerformanceActionLoggerWrapper perfActLog;

        private readonly IScreensProvider screensProvider;

        /// <summary>
        /// The index of the selected receipt row. The delete command accepts it only when it lies
        /// between 0 and receiptItems - 1.
        /// </summary>
        public int ReceiptSelected = 0;

        private WindowState windowState;

        /// <summary>
        /// Passed to the receipt factory with every receipt build.
        /// </summary>
        public OrderState OrderState;

        /// <summary>
        /// Text for the error and message modals and for the progress modal. The max-sum processors
        /// may write it.
        /// </summary>
        public string ErrorMsg;

        public string PinCodeMsg;

        public bool HideInputString = false;

        /// <summary>
        /// Text for the confirmation modals. Some factories take it by reference.
        /// </summary>
        public string ConfirmMsg;

        /// <summary>
        /// Text for the payment and write-off wait modals, also shared by reference with their
        /// factories.
        /// </summary>
        private string waitingMsg;

        /// <summary>
        /// The title of the report modal last built by MakeReportWindow. InternalViewUpdate empties
        /// it after every window switch.
        /// </summary>
        private string reportMsg;
            
        /// <summary>
        /// The order total in minor units. TenderWindow shows OrderTotal minus Paid as the amount
        /// still due.
        /// </summary>
        public int OrderTotal = 0;

        public int Paid = 0;

        /// <summary>
        /// The current screen name, or a command encoded in it. One form is "FindScreen A B". For
        /// PaymentWait the words are screen, sum, operator, operation and message, which
        /// MakePaymentWaitModal splits on spaces.
        /// </summary>
        public string ScreenName;

        /// <summary>
        /// Together with the Preloader window state, turns on the window's waiting flag.
        /// </summary>
        public bool ScreenWaiting = false;

        /// <summary>
        /// Passed to ScreenSelection so that the main display picker can mark the current default.
        /// </summary>
        public string DefaultScreen;

        /// <summary>
        /// The name of an "additional" overlay screen whose buttons replace the top area and the
        /// first block row of the product grid. An empty value means no overlay.
        /// </summary>
        public string AdditionalScreen;

        /// <summary>
        /// Choice labels applied to the overlay buttons by ViewHelper: ChooseNames on the "Выбор"
        /// screen, ChooseNames20 on any other overlay.
        /// </summary>
        public string ChooseNames;

        /// <summary>
        /// Serialized modifier groups. A non-empty list loads both menu helpers against
        /// ReceiptSelected, and an empty one resets them.
        /// </summary>
        public List<string> ModificatorsDto;

        /// <summary>
        /// Serialized QrInfo entries that rebuild the promos list on every update.
        /// </summary>
        public List<string> PromosDto;

        /// <summary>
        /// Filled by reference by the HID processor when a manager card is read.
        /// </summary>
        public string ManagerId;

        public string ManagerCode;

        public string Email;

        public string Phone;

        /// <summary>
        /// Filled by reference by ProcessLocatorInput from the locator pin modal.
        /// </summary>
        public string LocatorNum;

        /// <summary>
        /// XML of the stop-listed items. IsProductEnabled blocks a product whose number and size
        /// match an entry here.
        /// </summary>
        public string StopListLines;

        /// <summary>
        /// Newline-separated product codes whose required ingredient is stopped. A product button
        /// whose code equals any line is disabled.
        /// </summary>
        public string AdditionalStopProductsList;

        /// <summary>
        /// The serialized stop-list items for the stop-list receipt, built on the first frame and
        /// on the management screen.
        /// </summary>
        public string DisplayedStopListItemsSerialized;

        /// <summary>
        /// XML of the active products. A non-combo product button is disabled when no entry here
        /// matches its code and size.
        /// </summary>
        public string AllProductLines;

        public DateTime StopListLastUpdate;

        /// <summary>
        /// The last stop-list receipt that was built, reused when receiptRefresh is false.
        /// </summary>
        private Receipt bufferReceipt;

        private string reportId;

        private string reportName;

        /// <summary>
        /// True until the first frame has carried the initial stop-list receipt.
        /// </summary>
        private bool isFirstWindowFrame;

        /// <summary>
        /// Keeps InitButtonsRestriction to a single run, using the cash type from the first
        /// terminal data received.
        /// </summary>
        private bool restrictionsInitialized;

        /// <summary>
        /// While true, every view update reloads the screens, the codes and the helpers built from
        /// them. The update wait modal is also marked for shutdown.
        /// </summary>
        public bool NeedReloadConfigurationData;

        /// <summary>
        /// Titles of the drive-thru cards in display order. They are cleared at the start of each
        /// InternalViewUpdate and refilled by DriveThruWindow.
        /// </summary>
        private readonly List<string> driveThruTitles;

        /// <summary>
        /// The card title recorded by ProcessDriveThruInput at press time. ViewUpdateAction
        /// compares it with the new titles to throw away presses on a list that has changed.
        /// </summary>
        private string driveThruTitle;

        private string writeOffPaymentTypeSelected;

        public DateTime? OrderCreationTime;

        public DateTime? PaymentBeginningTime;

        /// <summary>
        /// Combo lists per price category, passed to ProductButtonsService.
        /// </summary>
        internal Dictionary<PriceCategory, string> AllowedPriceCategoriesCombosLists;

        public string ProductInfoText;

        public byte[] ProductInfoImage;

        /// <summary>
        /// settings and screensProvider are required, while perfActLog is stored unchecked and used
        /// on every update and input. No configuration is read here; InitComponent must run before
        /// any window is built.
        /// </summary>
        public ViewComponent(
            Settings settings,
            PerformanceActionLoggerWrapper perfActLog,
            IScreensProvider screensProvider)
        {
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.perfActLog = perfActLog;
            this.screensProvider = screensProvider ?? throw new ArgumentNullException(nameof(screensProvider));
            terminalData = new CashTerminalData();
            // This is only a placeholder. The real window is built on the first
            // InternalViewUpdate, which also sets the full-screen flag again from settings.
            window = new Window(); 
            window.IsFullScreen = settings.PluginSettings.FullScreenEnabled;
            modal = null;

            // Registers the four message handlers: input view update, input press, output
            // controller command and output screen. Their Condition/Action pairs on this class
            // drive the component.
            InputViewUpdateMessage inputViewUpdateMessage = new InputViewUpdateMessage(this);
            this.Messages.Add(inputViewUpdateMessage);
            InputInputMessage inputInputMessage = new InputInputMessage(this);
            this.Messages.Add(inputInputMessage);
            OutputControllerUserActionMessage outputControllerUserActionMessage = new OutputControllerUserActionMessage(this);
            this.Messages.Add(outputControllerUserActionMessage);
            OutputActionToBufferMessage outputActionToBufferMessage = new OutputActionToBufferMessage(this);
            this.Messages.Add(outputActionToBufferMessage);

            AdditionalScreen = string.Empty;
            ChooseNames = string.Empty;
            sauceModal = null;
            promoModal = null;
            chooseItem = null;
            chooseCombo = null;
            chooseOrderOrigin = null;
            chooseNonFiscalPayment = null;
            screenSelection = null;
            OrderTotal = 0;
            Paid = 0;
            showPrices = false;
            showInfo = false;
            MultiOrder = false;
            receiptLeft = false;
            // -1 is the starting multiplier value passed to the cashier header, the receipt and
            // the sauce modal.
            Multiplier = -1;
            sizePortion = string.Empty;
            receiptItems = 0;
            // Starting at true means the first render of the stop-list screen builds a fresh
            // receipt.
            receiptRefresh = true;
            promos = new List<QrInfo>();
            StopListLines = string.Empty;
            ModificatorsDto = new List<string>();
            PromosDto = new List<string>();
            keyBlockSelectedButton = 0;
            isFirstWindowFrame = true;
            grillMenuData = new GrillMenuData(settings);
            modificatorsMenuData = new ModificatorsMenuData(settings);
            restrictionsInitialized = false;
            SerializedAction = string.Empty;
            driveThruTitles = new List<string>();
            driveThruTitle = string.Empty;
            OrderCreationTime = null;
            PaymentBeginningTime = null;
            ProductInfoText = string.Empty;
            ProductInfoImage = null;
            LoyaltyPointsStatus = LoyaltyPointsStatus.Undefined;
            WindowTenderTitle = string.Empty;
            ShowCode = false;
        }

        /// <summary>
        /// Wraps window, modal and the current ActionGuid in TwoWindows and serializes them. The
        /// non-empty result then blocks view updates, input and controller output until
        /// OutputActionAction clears it.
        /// </summary>
        private void ViewAction(Window window, ModalWindow modal)
        {
            TwoWindows tWindows = new TwoWindows
            {
                Window = window,
                Modal = modal,
                ActionGuid = ActionGuid
            };

            SerializedAction = XmlSerializerHelper.Serialize(tWindows);
        }

        /// <summary>
        /// Sets the initial state and loads the configuration files. Both must happen before the
        /// first ViewUpdateAction, because every builder reads loadedScreens and loadedCodes.
        /// </summary>
        public override void InitComponent()
        {
            ComponentState = States.WaitForInitView;
            ReadConfigurationData();
        }

        /// <summary>
        /// loadedScreens must be loaded before the helpers, because each helper is built from it.
        /// Codes are read from the file path given by ConfigurationHelper. The same method runs
        /// again whenever NeedReloadConfigurationData is set.
        /// </summary>
        private void ReadConfigurationData()
        {
            loadedScreens = screensProvider.GetScreens();
            string codesFilePath = ConfigurationHelper.GetCodesFileFullPath();
            loadedCodes = XElement.Load(codesFilePath);
            pinCode = new PinCode(loadedScreens, Log);
            authWindow = new AuthWindow(loadedScreens, Log);
            cashierNumberWindow = new CashierNumberWindow(loadedScreens, Log);
            employeeTabNumber = new EmployeeTabNumber(loadedScreens, Log, settings.Common.EmployeePersonalIdPrefix);
            multipleKitchenMonitor = new MultipleKitchenMonitor(loadedScreens, Log);
            buttonsWithCommands = XmlHelper.GetButtonsWithCommands(Log);
            buttonsReportCodes = XmlHelper.GetButtonsReportCodes(Log);
        }

        /// <summary>
        /// The three states are all the values States defines, so in practice only an empty
        /// SerializedAction gates view updates.
        /// </summary>
        public bool ViewUpdateCondition()
        {
            return (ComponentState == States.WaitForInitView
                    || ComponentState == States.WaitForViewUpdateOrUserAction
                    || ComponentState == States.SendUserActionToController)
                   && string.IsNullOrEmpty(SerializedAction);
        }

        /// <summary>
        /// The grill ingredients screen. The modifier block comes from grillMenuData and the stop
        /// list, and the buttons of the screen element named "Ингредиенты" are appended after it.
        /// </summary>
        public Window IngredientsWindow()
        {
            List<StopListItem> stopListItems = XmlSerializerHelper.Deserialize<List<StopListItem>>(StopListLines);
            Window windowIng = new NormalWindow();
            windowIng.Title = "Наименование";
            ((NormalWindow)windowIng).Above = MakeCashierFactory().Create();
            ((NormalWindow)windowIng).Block = grillMenuData.CreateIngredientsBlock(stopListItems);
            ((NormalWindow)windowIng).Receipt = MakeReceiptFactory().Create(ReceiptLines, out receiptItems);
            // The first screen element whose name attribute equals "Ингредиенты" supplies the
            // extra buttons.
            List<Button> result = GridHelper.CreateButtonsCollectionNames(
                loadedScreens.Elements("screen").FirstOrDefault(a => a.Attribute("name") != null && a.Attribute("name").Value == "Ингредиенты").Elements("btn").ToArray(),
                null,
                null);
            ((NormalWindow)windowIng).Block.Buttons.AddRange(result);
            return windowIng;
        }

        /// <summary>
        /// A new factory on every call captures the current header fields, so each window shows the
        /// latest mode flags, size, multiplier and timestamps.
        /// </summary>
        private CashierInfoFactory MakeCashierFactory()
        {
            return new CashierInfoFactory(terminalData, sizePortion, DriveThruScreen, Multiplier, IsPosInWriteOffMode, IsStornoProductMode, IsNonFiscalPaymentMode, Storno.ActiveBumpTerminal, OrderCreationTime, PaymentBeginningTime);
        }

        /// <summary>
        /// Runs IsProductEnabled over the 90 block buttons and, when the top area is a Buttons10,
        /// over its 10 buttons. stopListItems is the active-product list, while the stop list
        /// itself is read from StopListLines. A disabled button has its id removed through
        /// GridHelper and its price slot blanked where one exists.
        /// </summary>
        private void BlockButtonsFromStopList(
            NormalWindow window,
            List<KeyValuePair<string, string>> additionalCodes,
            List<StopListItem> stopListItems)
        {
            List<StopListItem> stopList = XmlSerializerHelper.Deserialize<List<StopListItem>>(StopListLines);
            IEnumerable<XElement> codes = loadedCodes.Elements("btn");

            for (int i = 0; i < 90; ++i)
            {
                window.Block.Buttons[i].IsEnabled = IsProductEnabled(window.Block.Buttons[i].FullName, codes, stopList, stopListItems, additionalCodes);
                if (!window.Block.Buttons[i].IsEnabled)
                {
                    GridHelper.RemoveName(window.Block.Buttons[i].Id);
                    // The price list may be shorter than 90 or missing when no price or code
                    // overlay was added, so only existing slots are blanked.
                    if (window.Block.Prices != null && i < window.Block.Prices.Count)
                    {
                        window.Block.Prices[i] = string.Empty;
                    }
                }
            }

            if (window.Above is Buttons10 aboveWindow)
            {
                for (int i = 0; i < 10; ++i)
                {
                    window.Above.Buttons[i].IsEnabled = IsProductEnabled(window.Above.Buttons[i].FullName, codes, stopList, stopListItems, additionalCodes);
                    if (!window.Above.Buttons[i].IsEnabled)
                    {
                        GridHelper.RemoveName(window.Above.Buttons[i].Id);
                        if (i < aboveWindow.Prices.Count)
                        {
                            aboveWindow.Prices[i] = string.Empty;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A three-word "FindScreen A B" looks up A and falls back to B. Any other value, including
        /// a "FindScreen" with a different word count, is treated as a plain screen name with
        /// "Обед" as the fallback.
        /// </summary>
        private string GetScreenByName(XElement screens, out XElement screen)
        {
            string currentScreenName = string.Empty;

            if (ScreenName.StartsWith("FindScreen") && ScreenName.Split(' ').Length == 3)
            {
                // Команда вида "FindScreen ИмяЭкрана ИмяЭкранаПоУмолчанию"
                string[] screenNames = ScreenName.Split(' ');
                // For "FindScreen A B" the split gives ["FindScreen", "A", "B"], so index 1 is the
                // wanted screen and index 2 its fallback.
                currentScreenName = FindScreenByName(screens, screenNames[1], screenNames[2], out screen);
            }
            else
            {
                // Если не экранная команда или утилита
                currentScreenName = FindScreenByName(screens, ScreenName, "Обед", out screen);
            }

            return currentScreenName;
        }

        /// <summary>
        /// Returns the name of the screen actually found, with the element in screen. When neither
        /// name exists it returns an empty string and a null screen, and both misses are logged.
        /// </summary>
        private string FindScreenByName(XElement screens, string name, string defaultName, out XElement screen)
        {
            screen = null;
            string currentScreenName = string.Empty;

            // Only the first element with the matching name attribute is used, and elements
            // without that attribute are skipped.
            foreach (XElement scr in screens.Elements("screen"))
            {
                if (scr.Attribute("name")?.Value == name)
                {
                    screen = scr;
                    currentScreenName = name;
                    break;
                }
            }

            // Если не удалось найти по текущему названию - ищем по названию экрана по умолчанию
            if (screen == null)
            {
                Log.Warn("Отсутствует {0}, будет применен: {1}.", ScreenName, defaultName);
                foreach (XElement scr in screens.Elements("screen"))
                {
                    if (scr.Attribute("name")?.Value == defaultName)
                    {
                        screen = scr;
                        currentScreenName = defaultName;
                        break;
                    }
                }

                if (screen == null)
                {
                    Log.Warn("Отсутствует {0}.", defaultName);
                }
            }

            return currentScreenName;
        }

        /// <summary>
        /// Works on the list in place. Toggle buttons are renamed to their active twins when the
        /// matching mode is on, and buttons hidden in the current CashWorkingMode become empty
        /// strings so that every other button keeps its grid position.
        /// </summary>
        private void ReplaceOrHideButtons(List<string> buttonNames)
        {
            for (int i = 0; i < buttonNames.Count; ++i)
            {
                if (buttonNames[i] == "ЦеныОфОн" && showPrices)
                {
                    buttonNames[i] = "ЦеныОнОф";
                }

                if (buttonNames[i] == "ИнфоОфОн" && showInfo)
                {
                    buttonNames[i] = "ИнфоОнОф";
                }
                
                if (buttonNames[i] == "МультиЗакОфОн" && MultiOrder)
                {
                    buttonNames[i] = "МультиЗакОнОф";
                }
                
                if(GridHelper.IsButtonHiddenInWorkingMode(buttonNames[i], CashWorkingMode))
                {
                    buttonNames[i] = string.Empty;
                }
            }
        }

        /// <summary>
        /// Looks up the "additional" element named AdditionalScreen. If there is none, both ref
        /// lists stay as given. The modifier overlays fill additionalCodes with pairs of button
        /// name and product code, which IsProductEnabled later checks against the stop list.
        /// </summary>
        private void AdditionalScreenInWindow(
            ref List<KeyValuePair<string, string>> additionalCodes,
            ref List<Button> additionalButtons)
        {
            XElement[] buttons = loadedScreens.Elements("additional")
                ?.FirstOrDefault(x => x.Attribute("name")?.Value == AdditionalScreen)
                ?.Elements("btn")?.ToList()?.ToArray();

            if (buttons != null)
            {
                List<string> buttonNames = buttons.Select(x=>x.Value).ToList();

                // Modifier overlays are rewritten only when modifier data is loaded. Otherwise
                // they fall through to the ChooseNames branches or keep their configured names.
                if (AdditionalScreen == "БезМодификатор" && modificatorsMenuData.modifs.Count > 0)
                {
                    modificatorsMenuData.ModificatorsHeader(ScreenName, buttonNames);
                    modificatorsMenuData.ModificatorsForRemoving(buttonNames, ref additionalCodes);
                }
                else if (AdditionalScreen == "ДопМодификатор" && modificatorsMenuData.modifs.Count > 0)
                {
                    modificatorsMenuData.ModificatorsHeader(ScreenName, buttonNames);
                    modificatorsMenuData.ModificatorsForAdding(buttonNames, ref additionalCodes);
                }
                else if (AdditionalScreen == "Выбор" && !string.IsNullOrWhiteSpace(ChooseNames))
                {
                    Log.TraceArgument("ChooseNames", ChooseNames);
                    ViewHelper.ChooseNames(ChooseNames, settings, ref buttonNames);
                }
                else if(!string.IsNullOrWhiteSpace(ChooseNames))
                {
                    ViewHelper.ChooseNames20(ChooseNames, settings, ref buttonNames);
                }

                additionalButtons = GridHelper.CreateButtonsCollectionNames(buttons, buttonNames, null, null);
            }
        }

        /// <summary>
        /// Appends 90 block entries and, for a Buttons10 top area, 10 more entries, so the price
        /// lists must start empty. MainWindow also uses this method to show the product sizes or
        /// codes when ShowCode is on.
        /// </summary>
        private void ShowPricesInWindow(NormalWindow windowMain, string[] blockPrices, string[] abovePrices)
        {
            for (int i = 0; i < 90; ++i)
            {
                windowMain.Block.Prices.Add(blockPrices[i]);
            }

            if(windowMain.Above is Buttons10 buttons10Above)
            {
                for (int i = 0; i < 10; ++i)
                {
                    buttons10Above.Prices.Add(abovePrices[i]);
                }
            }
        }

        /// <summary>
        /// Adds "ИНФО" to each product button and an empty slot elsewhere. Without a product list
        /// nothing is added, so the price lists stay empty.
        /// </summary>
        private void ShowInfoInWindow(NormalWindow windowMain)
        {
            FindPrice findPrice = new FindPrice(settings, cachedProducts);
            IEnumerable<XElement> codes = loadedCodes.Elements("btn");
            if (!string.IsNullOrWhiteSpace(SerializedListOfProducts))
            {
                for (int i = 0; i < 90; ++i)
                {
                    if (findPrice.IsProductButton(windowMain.Block.Buttons[i].FullName, codes))
                    {
                        windowMain.Block.Prices.Add("ИНФО");
                    }
                    else
                    {
                        windowMain.Block.Prices.Add(string.Empty);
                    }
                }
                if (windowMain.Above is Buttons10 buttons10Above)
                {
                    for (int i = 0; i < 10; ++i)
                    {
                        if (findPrice.IsProductButton(buttons10Above.Buttons[i].FullName, codes))
                        {
                            buttons10Above.Prices.Add("ИНФО");
                        }
                        else
                        {
                            buttons10Above.Prices.Add(string.Empty);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the product grid step by step: it resolves the screen, prepares names, lays out
        /// the overlay, works out prices and active flags, adds the chosen overlay, applies the
        /// stop list, and then hides or blocks inactive products. The stop-list pass must follow
        /// the overlay because it blanks the price slots the overlay created.
        /// </summary>
        private Window MainWindow()
        {
            List<KeyValuePair<string, string>> additionalCodes = new List<KeyValuePair<string, string>>();

            NormalWindow windowMain = new NormalWindow
            {
                IsReceiptLeft = receiptLeft
            };

            // Without an overlay the top area is the cashier header. With one it is a Buttons10
            // that receives the first ten overlay buttons.
            if (string.IsNullOrEmpty(AdditionalScreen))
            {
                windowMain.Above = MakeCashierFactory().Create();
            }
            else
            {
                windowMain.Above = new Buttons10();
            }

            windowMain.Block = new Block9X10();
            windowMain.Receipt = MakeReceiptFactory().Create(ReceiptLines, out receiptItems);

            XElement screens = loadedScreens;
            // ScreenName is replaced by the screen actually found, so a "FindScreen A B" command
            // or an unknown name turns into a real screen name for later input.
            ScreenName = GetScreenByName(screens, out XElement screen);

            // Сначала создаем используемый экран кнопок.
            XElement[] buttons = screen.Elements("btn").ToArray();
            List<string> buttonNames = new List<string>();
            foreach (XElement button in buttons)
            {
                buttonNames.Add(button.Value);
            }

            ReplaceOrHideButtons(buttonNames);

            // Для поддержки IДзаказаИмя
            string filterName = ScreenName;
            // Only the part before the first '/' is used as the filter, so "A/123" filters on "A".
            if (filterName.IndexOf('/') != -1)
                filterName = filterName.Substring(0, filterName.IndexOf('/'));

            List<Button> buttonsAboveUI = GridHelper.CreateButtonsCollectionNames(buttons, buttonNames, new List<string> { filterName });
            List<Button> additionButtons = new List<Button>();

            if (!string.IsNullOrEmpty(AdditionalScreen))
            {
                AdditionalScreenInWindow(ref additionalCodes, ref additionButtons);
            }

            // When the overlay gives no buttons, the top area is emptied and all screen buttons
            // fill the block.
            if (string.IsNullOrEmpty(AdditionalScreen) || additionButtons.Count == 0)
            {
                windowMain.Above.Buttons.Clear();
                windowMain.Block.Buttons.AddRange(buttonsAboveUI);
            }
            else
            {
                // These ranges assume at least 20 overlay buttons and 90 screen buttons. Overlay
                // buttons 0-9 fill the top area, overlay buttons 10-19 replace block row one, and
                // screen buttons 10-89 fill the other rows.
                windowMain.Above.Buttons.AddRange(additionButtons.GetRange(0, 10));
                windowMain.Block.Buttons.AddRange(additionButtons.GetRange(10, 10));
                windowMain.Block.Buttons.AddRange(buttonsAboveUI.GetRange(10, 80));
            }

            // The cached products are refreshed only when the incoming text differs from the
            // cached re-serialized form.
            if (!string.IsNullOrWhiteSpace(SerializedListOfProducts) && SerializedListOfProducts != cachedSerializedProducts)
            {
                cachedProducts = XmlSerializerHelper.Deserialize<ProductDto[]>(SerializedListOfProducts);
                cachedSerializedProducts = XmlSerializerHelper.Serialize(cachedProducts);
            }

            var productButtonsService = new ProductButtonsService(loadedCodes, ScreenName, cachedProducts, sizePortion, settings, IsDeliveryMode, AllowedPriceCategoriesCombosLists, AllowedStopListCombosList, Log);

            // Returns parallel arrays for the block (90) and top (10) buttons: prices, active
            // flags and size texts. The same arrays feed the overlay choice and the hide or block
            // step.
            productButtonsService.GetPricesAndActives(
                windowMain,
                additionalCodes,
                out string[] blockPrices,
                out string[] abovePrices,
                out bool[] blockListOfProductsActive,
                out bool[] aboveListOfProductsActive,
                out string[] blockListOfProductsSizes,
                out string[] aboveListOfProductsSizes);

            // Only one overlay is drawn. Prices come before info, and info comes before product
            // codes or sizes.
            if (showPrices)
            {
                ShowPricesInWindow(windowMain, blockPrices, abovePrices);
            }
            else if (showInfo)
            {
                ShowInfoInWindow(windowMain);
            }
            else if (ShowCode)
            {
                ShowPricesInWindow(windowMain, blockListOfProductsSizes, aboveListOfProductsSizes);
            }
            
            List<StopListItem> stopListItems = XmlSerializerHelper.Deserialize<List<StopListItem>>(AllProductLines);
            BlockButtonsFromStopList(windowMain, additionalCodes, stopListItems);

            // Depending on settings, products missing from the price list are either removed from
            // the grid or kept visible but disabled.
            if (!settings.Common.DispalyingProductsNotInPriceListEnabled)
            {
                productButtonsService.HideInactiveButtons(windowMain, blockListOfProductsActive, aboveListOfProductsActive, stopListItems);
            }
            else
            {
                productButtonsService.BlockInactiveButtons(windowMain, blockListOfProductsActive, aboveListOfProductsActive, stopListItems);
            }

            windowMain.Under = MakeUnderFactory().Create(screens, "screen");

            return windowMain;
        }

        private UnderReceiptButtonsFactory MakeUnderFactory()
        {
            return new UnderReceiptButtonsFactory(loadedScreens, ScreenName, showPrices, showInfo, CashWorkingMode);
        }

        /// <summary>
        /// The stop or product entry size comes first and the button size second. An empty entry
        /// size matches every button size. An entry equal to settings.Size.Middle also matches a
        /// button without a size; the reverse case does not match.
        /// </summary>
        private bool IsSizeTheSame(string productSize, string buttonSize)
        {
            bool isSameProduct = false;

            if (string.IsNullOrEmpty(productSize))
            {
                isSameProduct = true;
            }
            else if (productSize == buttonSize)
            {
                isSameProduct = true;
            }
            else if (productSize == settings.Size.Middle && string.IsNullOrEmpty(buttonSize))
            {
                isSameProduct = true;
            }

            return isSameProduct;
        }

        /// <summary>
        /// Returns true unless a rule blocks the button. A button with a code element is checked as
        /// a product or a combo. A button without one is checked as a modifier through
        /// additionalCodes. With an empty name or a null list no check is made.
        /// </summary>
        private bool IsProductEnabled(string buttonName, IEnumerable<XElement> xmlButtons,
            List<StopListItem> stops, List<StopListItem> prods,
            List<KeyValuePair<string, string>> additionalCodes)
        {
            bool productEnabled = true;

            if (!string.IsNullOrEmpty(buttonName) && stops != null && prods != null)
            {
                // Turns the chosen portion into the size string used by stop and product entries.
                // It is empty when no portion is chosen.
                string buttonSize = SizePortionToProductSize.GetSizeString(sizePortion, settings);
                XElement code = xmlButtons.FirstOrDefault(a => a.Attribute("name")?.Value == buttonName)
                    ?.Element("code");

                if (code != null)
                {
                    string productSize = code.Attribute("size")?.Value ?? string.Empty;
                    bool isHappyHour = code.Attribute("isHappyHour")?.Value == "1";
                    bool isCombo = code.Attribute("isCombo")?.Value == "1";
                    bool isComboPart = code.Attribute("isComboPart")?.Value == "1";
                    string comboSize = code.Attribute("comboSize")?.Value ?? string.Empty;

                    // An empty list string splits into one empty element, which matches only a
                    // button whose code text is empty.
                    string[] additionalStopProducts = AdditionalStopProductsList.Split('\n');

                    if (!isCombo)
                    {
                        int currentIndex = 0;

                        if (!IsStornoProductMode && !IsPosInWriteOffMode)
                        {
                            // The loop stops at the first stop entry with the same number whose
                            // size fits. Happy-hour buttons compare against their own code size.
                            // Other buttons compare against the chosen portion size when one is
                            // set and against their code size otherwise. For example, with no
                            // portion chosen and a code size of S, an entry for that number with
                            // size S or with an empty size blocks the button.
                            while (currentIndex < stops.Count
                                   && (stops[currentIndex].Number != code?.Value
                                       || (isHappyHour == true && !IsSizeTheSame(stops[currentIndex].Size, productSize))
                                       || (isHappyHour == false && string.IsNullOrEmpty(buttonSize)
                                                                && !IsSizeTheSame(stops[currentIndex].Size, productSize))
                                       || (isHappyHour == false && !string.IsNullOrEmpty(buttonSize)
                                                                && !IsSizeTheSame(stops[currentIndex].Size, buttonSize))))
                            {
                                ++currentIndex;
                            }

                            if (currentIndex < stops.Count)
                            {
                                Log.Debug("Кнопка {0} заблокирована, так как продукт в стоп-листе.", buttonName);
                                productEnabled = false;
                            }
                        }

                        if (productEnabled)
                        {
                            currentIndex = 0;
                            // The loop looks for an active entry with the same number that is
                            // accepted in one of three ways: the code has no size; the entry size
                            // equals the code size and no portion is chosen or the button is happy
                            // hour; or the button is not happy hour and the entry size equals the
                            // chosen portion. If none is found the button is blocked.
                            while (currentIndex < prods.Count
                                && (prods[currentIndex].Number != code?.Value
                                    || (((!string.IsNullOrEmpty(buttonSize) && !isHappyHour) || prods[currentIndex].Size != productSize)
                                        && !string.IsNullOrEmpty(productSize)
                                        && (isHappyHour || prods[currentIndex].Size != buttonSize))))
                            {
                                ++currentIndex;
                            }

                            if (currentIndex == prods.Count)
                            {
                                Log.Debug("Кнопка {0} заблокирована, так как продукта нет среди активных продуктов.", buttonName);
                                productEnabled = false;
                            }
                        }

                        // The required-ingredient stop is not applied to combo parts or in refund
                        // mode. It is applied in write-off mode.
                        if (!IsStornoProductMode && productEnabled && !isComboPart)
                        {
                            currentIndex = 0;
                            while (currentIndex < additionalStopProducts.Length
                                && code?.Value != additionalStopProducts[currentIndex])
                            {
                                ++currentIndex;
                            }

                            if (currentIndex < additionalStopProducts.Length)
                            {
                                Log.Debug("Кнопка {0} заблокирована, так как его обязательный ингредиент в стоп-листе.", buttonName);
                                productEnabled = false;
                            }
                        }
                    }
                    else if (IsStornoProductMode || IsPosInWriteOffMode)
                    {
                        // The key is the code, a space and the combo size, matched as a line
                        // prefix. Code 100 with size L gives "100 L". With an empty combo size the
                        // key "100 " matches any line that begins "100 ".
                        string[] allowedCombos = AllowedStornoCombosList.Split('\n');
                        string kitchenNameAndSize = code?.Value + " " + comboSize;

                        int currentIndex = 0;
                        while (currentIndex < allowedCombos.Length && !allowedCombos[currentIndex].StartsWith(kitchenNameAndSize))
                        {
                            ++currentIndex;
                        }

                        if (currentIndex == allowedCombos.Length)
                        {
                            Log.Warn("Кнопка {0} заблокирована, так как комбо нет среди активных.", buttonName);
                            productEnabled = false;
                        }
                    }
                    else
                    {
                        string[] allowedCombos = AllowedStopListCombosList.Split('\n');
                        string kitchenNameAndSize = code?.Value + " " + comboSize;

                        int currentIndex = 0;
                        while (currentIndex < allowedCombos.Length && !allowedCombos[currentIndex].StartsWith(kitchenNameAndSize))
                        {
                            ++currentIndex;
                        }

                        if (currentIndex == allowedCombos.Length)
                        {
                            Log.Warn("Кнопка {0} заблокирована, так как комбо нет среди активных.", buttonName);
                            productEnabled = false;
                        }
                    }
                }
                else
                {
                    // Modifier buttons have no code element, so their product code comes from the
                    // additionalCodes pair whose key is the button name. The button is blocked
                    // when a stop entry has that code as its number, with no size check.
                    if (!IsStornoProductMode && !IsPosInWriteOffMode)
                    {
                        int currentIndex = 0;
                        while (currentIndex < additionalCodes.Count && additionalCodes[currentIndex].Key != buttonName)
                        {
                            ++currentIndex;
                        }

                        if (currentIndex < additionalCodes.Count)
                        {
                            int stopIndex = 0;
                            while (stopIndex < stops.Count && !(stops[stopIndex].Number == additionalCodes[currentIndex].Value))
                            {
                                ++stopIndex;
                            }

                            if (stopIndex < stops.Count)
                            {
                                Log.Warn("Кнопка {0} заблокирована, так как модификатор в стоп-листе.", buttonName);
                                productEnabled = false;
                            }
                        }
                    }
                }
            }

            return productEnabled;
        }

        /// <summary>
        /// One builder for three keyboards chosen by WindowState: Keyboard gives electronic receipt
        /// entry, DeliveryOrderNumber gives the delivery order number, and any other state (QRCode)
        /// gives QR entry. ScreenName is switched to the matching screen, which must exist in
        /// loadedScreens.
        /// </summary>
        public NormalWindow KeyboardWindow()
        {
            NormalWindow windowKeyboard = new NormalWindow();

            bool isElectricReceipt = WindowState == WindowState.Keyboard;
            bool isDeliveryOrderNumberInput = WindowState == WindowState.DeliveryOrderNumber;

            Block10X12 block10x12 = new Block10X12(keyBlockSelectedButton, keyboardCapsLock, keyboardLanguage, isElectricReceipt);
            windowKeyboard.IsReceiptLeft = receiptLeft;
            windowKeyboard.Receipt = MakeReceiptFactory().Create(ReceiptLines, out receiptItems);
            windowKeyboard.Above = MakeCashierFactory().Create();
            windowKeyboard.Block = block10x12;

            ScreenName = isDeliveryOrderNumberInput ? "ДостВводНомераЗаказа"
                       : isElectricReceipt          ? "ЭлектрЧек"
                                                    : "QRКод";

            if (isElectricReceipt)
            {
                // The phone field shows keyboardText in phone format. The e-mail field shows it
                // unchanged.
                windowKeyboard.InputText = block10x12.SelectedButton == 0 ? PhoneNumberHelper.FormatPhoneNumber(keyboardText) : keyboardText;
                windowKeyboard.Title = block10x12.SelectedButton == 0 ? "Введите номер телефона" : "Введите адрес эл.почты";
            }
            else if (isDeliveryOrderNumberInput)
            {
                // Empty text, or text that DeliveryInfo rejects, is replaced by the empty number
                // pattern with placeholders, so the field always shows the expected shape.
                windowKeyboard.InputText =
                    string.IsNullOrEmpty(keyboardText) || !DeliveryInfo.IsPartOfOrderNumberValid(keyboardText)
                        ? DeliveryInfo.GetEmptyOrderNumberWithPlaceholders()
                        : keyboardText;

                windowKeyboard.Title = string.Format("Введите номер заказа для {0}", DeliveryInfo.DeliveryOperator.Description);
            }
            else
            {
                windowKeyboard.InputText = keyboardText;
                windowKeyboard.Title = "ВВОД QR-КОДА";
            }

            XElement screens = loadedScreens;
            XElement[] buttons = screens.Elements("screen").Where(a => a.Attribute("name")?.Value == ScreenName).FirstOrDefault().Elements("btn").ToArray();

            foreach (XElement item in buttons)
            {
                // AddKeyboardInputs is called once for each button marked SpecificType "Keyboard".
                if (item.Attribute("SpecificType")?.Value == "Keyboard")
                {
                    ViewHelper.AddKeyboardInputs();
                }
            }

            var result = GridHelper.CreateButtonsCollectionNames(buttons, null, null);
            windowKeyboard.Block.Buttons.AddRange(result);
            // Only the electronic receipt keyboard shows order history under the receipt. Delivery
            // entry shows the function footer, and QR entry shows none.
            if (isElectricReceipt)
            {
                windowKeyboard.Under = new UnderReceipt();
                windowKeyboard.Under.HistoryOrders = GenerateOrderHistory();
            }
            else if (isDeliveryOrderNumberInput)
            {
                windowKeyboard.Under = MakeUnderFactory().Create(screens, "function");
            }

            return windowKeyboard;
        }

        /// <summary>
        /// The locked-checkout screen. It shows the buttons of the function element named
        /// "ЗаблокКассу", an empty history area and the receipt, with the two history navigation
        /// names still registered.
        /// </summary>
        private Window BlockedWindow()
        {
            NormalWindow blockedWindow = new NormalWindow();
            blockedWindow.IsReceiptLeft = receiptLeft;
            blockedWindow.Message = string.Empty;
            blockedWindow.InputText = string.Empty;
            blockedWindow.Above = null;
            blockedWindow.Block = new FunctionBlock();
            blockedWindow.Receipt = MakeReceiptFactory().Create(ReceiptLines, out receiptItems);

            XElement screens = loadedScreens;
            XElement[] buttons = screens.Elements("function").Where(a => a.Attribute("name")?.Value == "ЗаблокКассу").FirstOrDefault().Elements("btn").ToArray();
            var result = GridHelper.CreateButtonsCollectionNames(buttons, null, null);
            blockedWindow.Block.Buttons.AddRange(result);
            blockedWindow.Under = new UnderReceipt();
            blockedWindow.Under.HistoryOrders = new HistoryOrders();
            GridHelper.AddName("ИстЗакВперед");
            GridHelper.AddName("ИстЗакНазад");
            return blockedWindow;
        }

        /// <summary>
        /// Builds a title of the form group number + "/" + order number + " " + total. For example,
        /// group "G1" and order "55" give "G1/55 Итог: ..." with the total text appended.
        /// </summary>
        private string DriveThruOrderTitle(OrderDto order)
        {
            string groupOrderNumber = GetPresentationGroupOrderNumber(order);
            string orderNumber = GetPresentationOrderNumber(order);
            string total = GetTotalText(order);

            return groupOrderNumber + orderNumber + " " + total;
        }

        private string GetPresentationGroupOrderNumber(OrderDto order)
        {
            if (order.GroupOrderData == null)
            {
                return string.Empty;
            }

            // A non-blank external group number is used as is. Otherwise the internal group number
            // is shortened to InternalNumberCount. The trailing "/" separates it from the order
            // number.
            return (!string.IsNullOrWhiteSpace(order.GroupOrderData.ExternalNumber) ? order.GroupOrderData.ExternalNumber : ViewHelper.LimitOrderNumber(order.GroupOrderData.OrderNumber, settings.Common.InternalNumberCount)) + "/";
        }

        private string GetPresentationOrderNumber(OrderDto order)
        {
            if (string.IsNullOrEmpty(order.ExternalNumber))
            {
                return ViewHelper.LimitOrderNumber(order.OrderNumber, settings.Common.InternalNumberCount);
            }

            return order.ExternalNumber;
        }

        private string GetTotalText(OrderDto order)
        {
            // Total is in minor units: 45000 becomes 450 before ToPriceText formats it.
            return $"Итог: {((decimal)order.Total / 100.0m).ToPriceText()}";
        }

        /// <summary>
        /// Shows at most four receipt cards starting at DriveThruScreen.offset. Six receipts with
        /// offset 4 give two cards. Each card is registered as "DriveThru i", with i the position
        /// on screen from 0 to 3, and its title is recorded for the stale-press check in
        /// ViewUpdateAction.
        /// </summary>
        private Window DriveThruWindow()
        {
            DriveWindow driveWindow = new DriveWindow();
            driveWindow.Above = MakeCashierFactory().Create();
            driveWindow.DriveThru = new DriveThru();
            driveWindow.DriveThru.IsShowCarPhoto = true;
            driveWindow.DriveThru.SelectedIndex = null;

            int count = Math.Min(4, DriveThruScreen.receipts.Count - DriveThruScreen.offset);
            driveWindow.DriveThru.Checks = new List<CheckForDriveThru>(new CheckForDriveThru[count]);

            for (int i = 0; i < count; i++)
            {
                int index = i + DriveThruScreen.offset;
                CheckForDriveThru check = new CheckForDriveThru();
                
                // Order items are drawn only in the Order and OrderAndPhoto states, so Photo-only
                // cards have no items.
                if (DriveThruScreen.state == DriveThruScreenState.Order ||
                    DriveThruScreen.state == DriveThruScreenState.OrderAndPhoto)
                {
                    Receipt receiptTemp = MakeReceiptFactory().Create(DriveThruScreen.receipts[index], out receiptItems);
                    check.Items = receiptTemp.Items;
                }
                
                // A photo is shown only when the state includes photos and one exists at that
                // index. Otherwise the image is an empty string.
                if ((DriveThruScreen.state == DriveThruScreenState.Photo ||
                     DriveThruScreen.state == DriveThruScreenState.OrderAndPhoto)
                    && DriveThruScreen.photos.Count > index)
                {
                    check.ImageBase64 = DriveThruScreen.photos[index];
                }
                else
                {
                    check.ImageBase64 = string.Empty;
                }

                // The card number is the position on screen, not the receipt index. Press handling
                // turns it back into an index into driveThruTitles.
                check.Number = i.ToString();
                check.Title = DriveThruScreen.orders.Count > index ? DriveThruOrderTitle(DriveThruScreen.orders[index]) : string.Empty;
                driveWindow.DriveThru.Checks[i] = check;
                driveThruTitles.Add(check.Title);
                GridHelper.AddName("DriveThru " + i.ToString());
            }

            GridHelper.AddName("АвтЗакНаз");
            GridHelper.AddName("АвтЗакВпер");
            GridHelper.AddName("АвтЗакОбнв");
            GridHelper.AddName("АвтЗакПоиск");
            GridHelper.AddName("АвтЗакВых");
            return driveWindow;
        }

        /// <summary>
        /// Fills the payment block from every "tender" element named ScreenName. A header element
        /// and six empty elements are placed before the configured buttons. The loyalty button is
        /// swapped to suit LoyaltyPointsStatus. Amounts come from OrderTotal, Paid and tenderValue
        /// in minor units.
        /// </summary>
        private Window TenderWindow()
        {
            NormalWindow windowTender = new NormalWindow();

            windowTender.IsReceiptLeft = receiptLeft;

            if (settings.Common.LoyaltyPointsEnabled 
                && !string.IsNullOrWhiteSpace(WindowTenderTitle))
            {
                windowTender.Title = WindowTenderTitle;
            }
            else
            {
                windowTender.Title = "М Е Н Ю   О П Л А Т Ы";
            }
            windowTender.Above = MakeCashierFactory().Create();
            windowTender.Block = new PaymentBlock();
            windowTender.Receipt = MakeReceiptFactory().Create(ReceiptLines, out receiptItems);

            foreach (XElement item in loadedScreens.Elements("tender"))
            {
                if (item.Attribute("name").Value == ScreenName)
                {
                    IEnumerable<XElement> buttons = item.Elements("btn");

                    List<XElement> list = new List<XElement>();
                    // This placeholder row is placed ahead of the configured tender buttons.
                    list.Add(XElement.Parse("<btn CS=\"7\" SpecificType=\"HeaderPage\"/>"));
                    list.Add(XElement.Parse("<btn/>"));
                    list.Add(XElement.Parse("<btn/>"));
                    list.Add(XElement.Parse("<btn/>"));
                    list.Add(XElement.Parse("<btn/>"));
                    list.Add(XElement.Parse("<btn/>"));
                    list.Add(XElement.Parse("<btn/>"));
                    list.AddRange(buttons.ToList());

                    List<string> buttonNames = new List<string>(list.Count);

                    foreach (XElement button in list)
                    {
                        // The configured loyalty button shows as the write-off button, as its
                        // cancel twin after a completed write-off, or as an empty slot in any
                        // other status.
                        if (button.Value == "ЛояльностьСписатьБаллы")
                        {
                            if (LoyaltyPointsStatus == LoyaltyPointsStatus.CanWriteOff)
                            {
                                buttonNames.Add("ЛояльностьСписатьБаллы");
                            }
                            else if (LoyaltyPointsStatus == LoyaltyPointsStatus.WriteOffCompleted)
                            {
                                buttonNames.Add("ЛояльностьОтменитьСписание");
                            }
                            else
                            {
                                buttonNames.Add(string.Empty);
                            }
                        }
                        else
                        {
                            buttonNames.Add(button.Value);
                        }
                    }    

                    var result = GridHelper.CreateButtonsCollectionNames(list.ToArray(), buttonNames, null, null);

                    // The amount due is OrderTotal - Paid. With OrderTotal 12550 and Paid 5000 the
                    // due text is 75.50. A typed tenderValue of 10000 shows 100.00.
                    windowTender.Block.Buttons.AddRange(result);
                    (windowTender.Block as PaymentBlock).TotalValue = ((decimal)(OrderTotal - Paid) / 100.0m).ToPriceText();
                    (windowTender.Block as PaymentBlock).CurrentValue = ((decimal)tenderValue / 100.0m).ToPriceText();
                    // Change is tender minus the amount due: 10000 - 7550 gives 24.50. A negative
                    // result, such as tender 5000, shows an empty change field.
                    decimal changeValue = (decimal)(tenderValue - (OrderTotal - Paid)) / 100.0m;
                    (windowTender.Block as PaymentBlock).ChangeValue = changeValue >= 0m ? changeValue.ToPriceText() : string.Empty;
                    windowTender.Under = new UnderImageBase64() { ImageBase64 = Photo };
                }
            }

            return windowTender;
        }

        /// <summary>
        /// Builds a function screen from the first "function" element named ScreenName. Buttons are
        /// hidden, by being named as empty strings, or swapped to suit terminal data, settings and
        /// mode flags. The stop-list management screen uses a wider header, a different block and a
        /// stop-list receipt instead of the order receipt.
        /// </summary>
        public Window FunctionWindow()
        {
            NormalWindow windowFunc = new NormalWindow();

            windowFunc.IsReceiptLeft = receiptLeft;
            windowFunc.Above = MakeCashierFactory().Create();
            windowFunc.Block = new FunctionBlock();

            if (ScreenName != "УпрСтопЛистПрод")
            {
                windowFunc.Receipt = MakeReceiptFactory().Create(ReceiptLines, out receiptItems);
            }

            XElement screens = loadedScreens;

            IEnumerable<Button> buttonsUI = new List<Button>();
            foreach (XElement item in screens.Elements("function"))
            {
                if (item.Attribute("name").Value == ScreenName)
                {
                    // The transfer screen shows the loyalty tender title when loyalty is enabled
                    // and the title is set. Any other screen uses its title attribute.
                    if (ScreenName == "ЭкранПередачи" && settings.Common.LoyaltyPointsEnabled && !string.IsNullOrWhiteSpace(WindowTenderTitle))
                    {
                        windowFunc.Title = WindowTenderTitle;
                    }
                    else
                    {
                        windowFunc.Title = item.Attribute("title").Value;
                    }

                    IEnumerable<XElement> buttons = item.Elements("btn");

                    List<XElement> listToAdd = new List<XElement>();

                    // The stop-list screen gets a header element with CS 12 followed by eleven
                    // empty elements. Other function screens get CS 7 and six empties.
                    if (ScreenName == "УпрСтопЛистПрод")
                    {
                        listToAdd.AddRange(new List<XElement>
                        {
                            XElement.Parse("<btn CS=\"12\" SpecificType=\"HeaderPage\"/>"),
                            XElement.Parse("<btn/>"),
                            XElement.Parse("<btn/>"),
                            XElement.Parse("<btn/>"),
                            XElement.Parse("<btn/>"),
                            XElement.Parse("<btn/>"),
                            XElement.Parse("<btn/>"),
                            XElement.Parse("<btn/>"),
                            XElement.Parse("<btn/>"),
                            XElement.Parse("<btn/>"),
                            XElement.Parse("<btn/>"),
                            XElement.Parse("<btn/>"),
                        });

                        windowFunc.Block = new StopListBlock9X12(false, keyboardLanguage);
                        windowFunc.Message = "Введите код или наименование продукта";
                        windowFunc.InputText = keyboardText;

                        // The stop-list receipt is rebuilt unless receiptRefresh was cleared for
                        // this render, as keyboard typing on function screens does. In that case
                        // the buffered receipt is reused, and the flag is set back to true just
                        // after.
                        if (receiptRefresh)
                        {
                            windowFunc.Receipt = new StopListReceiptFactory(DisplayedStopListItemsSerialized, new StopListReceiptLinesFactory(), SelectedStopListItemsId, StopListLastUpdate).CreateReceipt();
                            //запоминаем, чтобы не рефрешить каждый раз
                            bufferReceipt = windowFunc.Receipt;
                        }
                        else
                        {
                            windowFunc.Receipt = bufferReceipt;
                        }

                        receiptRefresh = true;

                        ViewHelper.AddKeyboardInputs();
                    }
                    else
                    {
                        listToAdd.AddRange(new List<XElement>
                        {
                            XElement.Parse("<btn CS=\"7\" SpecificType=\"HeaderPage\"/>"),
                            XElement.Parse("<btn/>"),
                            XElement.Parse("<btn/>"),
                            XElement.Parse("<btn/>"),
                            XElement.Parse("<btn/>"),
                            XElement.Parse("<btn/>"),
                            XElement.Parse("<btn/>"),
                        });
                    }

                    listToAdd.AddRange(buttons);
                    List<string> buttonNames = new List<string>();
                    List<string> specificTypes = new List<string>();

                    foreach (XElement item2 in listToAdd)
                    {
                        string value = item2.Value;
                        // The cashier sign-in button shows only when nobody is signed in, and the
                        // sign-out button only when someone is.
                        if (value == "ПостКассир" && terminalData.IsCashierLogged)
                        {
                            buttonNames.Add(string.Empty);
                            continue;
                        }

                        if (value == "СнятКассир" && !terminalData.IsCashierLogged)
                        {
                            buttonNames.Add(string.Empty);
                            continue;
                        }

                        // Opening the fiscal day is hidden while the day is open or opening.
                        // Closing it is hidden once the day is closed.
                        if (value == "ОткрДняВФР"
                            && (terminalData.CashRegisterStatus == (int)CashRegisterStatusEnum.DayOpened
                                || terminalData.CashRegisterStatus == (int)CashRegisterStatusEnum.OpenDayRunning))
                        {
                            buttonNames.Add(string.Empty);
                            continue;
                        }

                        if (value == "ЗакрДняВФР"
                            && terminalData.CashRegisterStatus == (int)CashRegisterStatusEnum.DayClosed)
                        {
                            buttonNames.Add(string.Empty);
                            continue;
                        }

                        // The write-off cancel, refund cancel and non-fiscal exit buttons show
                        // only while their mode is on.
                        if (value == "ОтменСпис" && !IsPosInWriteOffMode)
                        {
                            buttonNames.Add(string.Empty);
                            continue;
                        }

                        if (value == "ОтменаВозмещ" && !IsStornoProductMode)
                        {
                            buttonNames.Add(string.Empty);
                            continue;
                        }

                        if (value == "НефискальныйРежимВыход" && !IsNonFiscalPaymentMode)
                        {
                            buttonNames.Add(string.Empty);
                            continue;
                        }

                        // With DT runner off the button is hidden. With it on and the button
                        // blocked, the name is also added as a specific type. Otherwise it falls
                        // through and is added normally.
                        if (value == "РаннерАр")
                        {
                            if (!settings.DTRunner.DTRunnerEnabled)
                            {
                                buttonNames.Add(string.Empty);
                                continue;
                            }
                            
                            if (settings.DTRunner.DTRunnerEnabled && IsDtRunnerButtonBlocked)
                            {
                                buttonNames.Add(value);
                                specificTypes.Add(value);
                                continue;
                            }
                        }

                        // Kitchen management needs the multi-kitchen setting and an available KDS
                        // balancer.
                        if (value == "МенюУпрКухн" && (!settings.PluginSettings.MultiKitchenEnabled || !terminalData.IsKdsBalancerAvailable))
                        {
                            buttonNames.Add(string.Empty);
                            continue;
                        }

                        // Only one of the two cash drawer check buttons is shown: the one that
                        // switches the check to the opposite of its current setting.
                        if (value == "ВклПровДенежЯщ" && settings.Common.CashDrawerIsOpenedCheckEnabled)
                        {
                            buttonNames.Add(string.Empty);
                            continue;
                        }

                        if (value == "ОтклПровДенежЯщ" && !settings.Common.CashDrawerIsOpenedCheckEnabled)
                        {
                            buttonNames.Add(string.Empty);
                            continue;
                        }

                        // While codes are shown, the show-codes button is replaced by its hide
                        // twin.
                        if (value == "ПокКодПрод" && ShowCode)
                        {
                            buttonNames.Add(Id.СкрКодПрод.ToString());
                            continue;
                        }

                        buttonNames.Add(item2.Value);
                    }

                    // На экране отчета по кейворду все кнопки не должны работать
                    if (ScreenName == "ОтчетМен")
                    {
                        // The report screen gets a ReportBlock. The buttons are still built and
                        // added to it below.
                        windowFunc.Block = new ReportBlock();
                    }

                    // Only the first matching function element is used.
                    buttonsUI = GridHelper.CreateButtonsCollectionNames(listToAdd.ToArray(), buttonNames, null, specificTypes);
                    break;
                }
            }

            windowFunc.Block.Buttons.AddRange(buttonsUI);

            // The work menu shows order history and registers the history navigation names.
            if (ScreenName == "МенюРаб")
            {
                windowFunc.Under = new UnderReceipt();
                windowFunc.Under.HistoryOrders = GenerateOrderHistory();

                GridHelper.AddName("ИстЗакВперед");
                GridHelper.AddName("ИстЗакНазад");
            }

            if (ScreenName == "УпрСтопЛистПрод"
                || ScreenName == "ВыборСлужбыДоставки"
                || ScreenName == "ДостВыборТипаЗаказаДоставки")
            {
                windowFunc.Under = MakeUnderFactory().Create(screens, "function");
            }

            return windowFunc;
        }

        /// <summary>
        /// Fills the history area from PastOrders around selectedPastOrder, with order numbers
        /// shortened to InternalNumberCount.
        /// </summary>
        private HistoryOrders GenerateOrderHistory(bool forceHideInUnderCheckArea = false)
        {
            return OrdersHistoryHelper.FillHistoryOrder(forceHideInUnderCheckArea, PastOrders,
                selectedPastOrder, settings.Common.InternalNumberCount, false);
        }

        /// <summary>
        /// A plain 9x10 grid of the buttons of the screen named ScreenName, or of the screen named
        /// "Обед" when ScreenName has no match. It uses no price or stop-list processing.
        /// </summary>
        public Window DescriptionWindow()
        {
            NormalWindow windowDesc = new NormalWindow();
            windowDesc.IsReceiptLeft = receiptLeft;
            windowDesc.Above = MakeCashierFactory().Create();
            windowDesc.Block = new Block9X10();
            windowDesc.Receipt = MakeReceiptFactory().Create(ReceiptLines, out receiptItems);
            XElement screens = loadedScreens;
            XElement screen = null;

            foreach (XElement scr in screens.Elements("screen"))
            {
                if (scr.Attribute("name").Value == ScreenName)
                {
                    screen = scr;
                    break;
                }
            }

            if (screen == null)
            {
                foreach (XElement scr in screens.Elements("screen"))
                {
                    if (scr.Attribute("name").Value == "Обед")
                    {
                        screen = scr;
                        break;
                    }
                }
            }

            var result = GridHelper.CreateButtonsCollectionNames(screen.Elements("btn").ToArray(), null, null);
            windowDesc.Block.Buttons.AddRange(result);
            windowDesc.Under = MakeUnderFactory().Create(screens, "screen");
            return windowDesc;
        }

        /// <summary>
        /// receiptItems is passed in here, and each Create call writes the new row count back
        /// through its out parameter, so the count follows the most recent receipt built.
        /// </summary>
        private ReceiptFactory MakeReceiptFactory()
        {
            return new ReceiptFactory(
                Multiplier,
                ViewHelper.LimitOrderNumber(OrderNumber, settings.Common.InternalNumberCount),
                OrderState,
                receiptItems,
                ReceiptSelected);
        }

        /// <summary>
        /// Both the error and message modals show ErrorMsg. They differ only in the screen element
        /// used.
        /// </summary>
        public ModalWindow ErrWindow()
        {
            ModalWindow windowErr = new ErrorWindow(loadedScreens, "error");
            windowErr.Message = ErrorMsg;
            return windowErr;
        }

        public ModalWindow MessageModalWindow()
        {
            return new MessageWindow(loadedScreens, "message")
            {
                Message = ErrorMsg
            };
        }

        /// <summary>
        /// Builds the update notice modal, marked for shutdown when a configuration reload is
        /// pending. If construction throws, the error is logged and null is returned, so the frame
        /// has no modal.
        /// </summary>
        private ModalWindow WaitForUpdateWindow()
        {
            WriteOffWaitWindow windowWith24HourUpdate;

            try
            {
                windowWith24HourUpdate = new WriteOffWaitWindow(loadedScreens);
                windowWith24HourUpdate.Message = "Программа будет обновлена.\nПожалуйста, не выключайте компьютер.";
                windowWith24HourUpdate.PaymentSum = string.Empty;

                if (NeedReloadConfigurationData)
                {
                    windowWith24HourUpdate.NeedShutdown = true;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                windowWith24HourUpdate = null;
            }

            return windowWith24HourUpdate;
        }

        /// <summary>
        /// ControllerUserAction serves as the executable path, and its third word is read as a bool
        /// to choose the wording: "X Y true" gives the waiting message. A missing or unparsable
        /// third word means false.
        /// </summary>
        private ModalWindow WaitForExternalProcessWindow()
        {
            ProcessWaitWindow windowWithProcess;

            try
            {
                windowWithProcess = new ProcessWaitWindow(loadedScreens);
                windowWithProcess.ExecutablePath = ControllerUserAction;
                string[] splittedArray = ControllerUserAction.Split(' ');
                // A missing third word parses an empty string, so isWaiting stays false.
                bool.TryParse(splittedArray.Length > 2 ? splittedArray[2] : string.Empty, out bool isWaiting);
                windowWithProcess.Message = isWaiting
                    ? "Запущено внешнее приложение. Закройте его для продолжения работы."
                    : "Запуск внешнего приложения.";
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                windowWithProcess = null;
            }

            return windowWithProcess;
        }

        private ModalWindow DtRunnerCommandChoiceWindow()
        {
            return new ErrorWindow(loadedScreens, "dtrunnercommandchoicepopup") { Message = "Режим работы Раннер Автораздачи"};
        }

        /// <summary>
        /// Rebuilds the frame in a fixed order, and later modal sources override earlier ones:
        /// window state modal, then special modals, then spinner, then external process or update
        /// wait. Grid names and drive-thru titles are cleared first so that the new window
        /// registers only its own buttons.
        /// </summary>
        private void InternalViewUpdate()
        {
            perfActLog.LogActionGuid(ActionGuid, "ViewComponent.InternalViewUpdate", "InternalViewUpdate");
            GridHelper.Clear();
            driveThruTitles.Clear();
            modal = null;

            SwitchStateMakeWindowAndModal(windowState);

            // Cleared after the switch, so a report title set during this render is gone before
            // the next one.
            reportMsg = string.Empty;

            CreateSpecialModalsIfNotNull();

            ShowSpinnerModalIfNeeded();

            if (windowState == WindowState.WaitForExternalProcess)
            {
                modal = WaitForExternalProcessWindow();
            }
            
            if (windowState == WindowState.WaitForUpdate)
            {
                modal = WaitForUpdateWindow();
            }

            window.IsFullScreen = settings.PluginSettings.FullScreenEnabled;
            
            CreateStopListWhenFirstWindowFrame();

            // The waiting overlay shows for a pending screen switch or the preloader state.
            window.IsWaiting = ScreenWaiting || windowState == WindowState.Preloader;
            window.IsPosTopmost = IsPosTopmost;
            ViewAction(window, modal);
        }

        /// <summary>
        /// The spinner replaces any modal chosen so far, for this one frame only.
        /// </summary>
        private void ShowSpinnerModalIfNeeded()
        {
            if (ShowSpinnerModal)
            {
                modal = new SpinnerWindow();
                ShowSpinnerModal = false;
            }
        }

        /// <summary>
        /// Only the first frame carries the stop-list receipt as initial data. Later frames leave
        /// InitialDataFrame as it was.
        /// </summary>
        private void CreateStopListWhenFirstWindowFrame()
        {
            if (isFirstWindowFrame)
            {
                window.InitialDataFrame = new InitialDataFrame
                {
                    StopListReceipt = new StopListReceiptFactory(DisplayedStopListItemsSerialized, new StopListReceiptLinesFactory(), SelectedStopListItemsId, StopListLastUpdate)
                                            .CreateReceipt(),
                };
                isFirstWindowFrame = false;
            }
        }

        /// <summary>
        /// Checks the special modals in a fixed order, each overwriting the last. If more than one
        /// is open, the screen selection, which is checked last, is the one drawn.
        /// </summary>
        private void CreateSpecialModalsIfNotNull()
        {
            if (sauceModal != null)
            {
                modal = sauceModal.GetWindow();
            }

            if (promoModal != null)
            {
                modal = promoModal.GetWindow();
            }

            if (chooseItem != null)
            {
                modal = chooseItem.GetWindow();
            }

            if (chooseCombo != null)
            {
                modal = chooseCombo.Create();
            }

            if (chooseOrderOrigin != null)
            {
                modal = chooseOrderOrigin.Create();
            }

            if (chooseNonFiscalPayment != null)
            {
                modal = chooseNonFiscalPayment.Create();
            }

            if (screenSelection != null)
            {
                modal = screenSelection.GetWindow(DefaultScreen);
            }
        }

        /// <summary>
        /// Window states set either window or modal. A modal-only state keeps the window from the
        /// previous render underneath. The promo, combo, origin, non-fiscal and main display states
        /// only prepare a special modal, which CreateSpecialModalsIfNotNull draws. States without a
        /// case leave both as they are.
        /// </summary>
        private void SwitchStateMakeWindowAndModal(WindowState wState)
        {
            switch (wState)
            {
                case WindowState.Products:
                    window = MainWindow();
                    break;

                case WindowState.Tender:
                    window = TenderWindow();
                    break;

                case WindowState.Function:
                    window = FunctionWindow();
                    break;

                case WindowState.Description:
                    window = DescriptionWindow();
                    break;

                case WindowState.Keyboard:
                case WindowState.QRCode:
                    window = KeyboardWindow();
                    break;

                case WindowState.LocatorNum:
                    modal = pinCode.GetWindow("Введите номер локатора");
                    break;

                case WindowState.GrillMenu:
                    window = IngredientsWindow();
                    break;

                case WindowState.ManagerApprove:
                    modal = new ManagerApproveModalFactory().Create(loadedScreens, settings, AuthState, PinCodeMsg, AuthField, authWindow);
                    break;

                case WindowState.Error:
                    modal = ErrWindow();
                    break;

                case WindowState.Confirm:
                    modal = new ConfirmationWindowFactory(loadedScreens).Create(ConfirmMsg);
                    break;

                case WindowState.GetCashierNumber:
                    modal = cashierNumberWindow.GetWindow("Введите номер значка работника.", CashierBadgeId);
                    break;

                case WindowState.PaymentWait:
                    modal = MakePaymentWaitModal();
                    break;

                case WindowState.PaymentWaitCancel:
                    // The wait message and sum are passed by reference, so the factory can replace
                    // them for later renders and input processors.
                    modal = new MakePaymentWaitCancelModalFactory().Create(loadedScreens, ref waitingMsg, ref paymentSum, Log, ScreenName);
                    break;

                case WindowState.WriteOffWait:
                    modal = new MakeWriteOffWaitModalFactory().Create(loadedScreens, Log, ScreenName, ref paymentSum, ref waitingMsg);
                    break;

                case WindowState.StornoEnterOrderNum:
                    modal = pinCode.GetWindow("Введите номер заказа", false, true, Storno.OrderNum);
                    break;

                case WindowState.StornoOrderSelection:
                    modal = new GetStornoOrderSelectWindowFactory().Create(loadedScreens, Storno);
                    break;

                case WindowState.BlockedCheckout:
                    window = BlockedWindow();
                    break;

                case WindowState.UnBlockedCheckout:
                    modal = pinCode.GetWindow("msg");
                    break;

                case WindowState.WriteOffSelectType:
                    modal = new GetWriteOffTypeSelectWindowFactory()
                        .Create(WriteOffPaymentTypes, loadedScreens, Log, WriteOffPaymentTypeSelected);
                    break;

                case WindowState.WriteOffCancel:
                    modal = new ConfirmationWindowFactory(loadedScreens).MakeWriteOffCancelModal(ref ConfirmMsg);
                    break;

                case WindowState.WriteOffFinishYesNo:
                    modal = new ConfirmationWindowFactory(loadedScreens).MakeWriteOffFinishYesNoModal(ref ConfirmMsg);
                    break;

                case WindowState.NonFiscalPaymentConfirmation:
                    modal = new ConfirmationWindowFactory(loadedScreens).Create(
                                InternalMessage.ConfirmNonFiscalPaymentOrder,
                                ScreenSystemId.confirmpopupOkCancel.ToString());
                    break;

                case WindowState.StornoConfirm:
                    modal = new ConfirmationWindowFactory(loadedScreens).Create(ConfirmMsg);
                    break;

                case WindowState.EmployeeLimitsYesNo:
                    modal = new ConfirmationWindowFactory(loadedScreens).MakeEmployeeLimitsYesNoModal(
                        ref ConfirmMsg,
                        EmployeeTabNumberData.LimitsMessage);
                    break;

                case WindowState.Report:
                    modal = MakeReportWindow("Отчёты менеджера");
                    break;

                case WindowState.OfferInfo:
                    modal = MakeReportWindow("Информация о предложении");
                    break;

                case WindowState.EmployeeTabNumber:
                    modal = employeeTabNumber.GetWindow(EmployeeTabNumberData, "Ввод табельного номера сотрудника");
                    break;

                case WindowState.SelectAlwaysOnTop:
                    modal = new AlwaysOnTopChoiceFactory(loadedScreens).Create();
                    break;

                // Pin input is cleared before the search choice is shown, so an old order number
                // or sum does not appear in the next entry.
                case WindowState.StornoSearchChoice:
                    modal = new StornoSearchChoiceFactory(loadedScreens).Create();
                    Log.Info("WindowState.StornoSearchChoice - clear input");
                    pinCode.ClearInput();
                    break;

                case WindowState.StornoSelectDate:
                    modal = new StornoSelectDateFactory(loadedScreens, Storno.Search, settings).Create();
                    break;

                case WindowState.StornoSelectPointOfSale:
                    modal = new StornoSelectPosWindowFactory(loadedScreens, Storno.PointsOfSale, Storno.Search).Create();
                    break;

                case WindowState.StornoSelectOrderMinSum:
                    modal = pinCode.GetWindow(PinCodeMsg, HideInputString, isDefaultPinActionSet: true, Storno.Search.StornoOrderMinSum?.ToString());
                    break;

                case WindowState.StornoSelectOrderMaxSum:
                    modal = pinCode.GetWindow(PinCodeMsg, HideInputString, isDefaultPinActionSet: true, Storno.Search.StornoOrderMaxSum?.ToString());
                    break;

                case WindowState.StornoWriteoffModeSelection:
                    modal = new StornoProductsSelectWriteoffFactory(loadedScreens).Create();
                    break;

                case WindowState.DriveThru:
                    window = DriveThruWindow();
                    break;

                // The search text is cleared before the mobile order list is shown.
                case WindowState.MobileOrder:
                    keyboardText = string.Empty;
                    // The receipt factory built here also updates receiptItems through the out
                    // parameter.
                    modal = new MobileOrdersWindowFactory(loadedScreens, MobileScreenData, Log).Create(MakeReceiptFactory(), out receiptItems);
                    break;

                case WindowState.CancelledMobileOrder:
                    modal = new MobileCancelledOrdersWindowFactory(loadedScreens, MobileScreenData, Log).Create(MakeReceiptFactory(), out receiptItems);
                    break;

                case WindowState.SearchMobileOrder:
                    modal = new FindMobileOrderFactory(loadedScreens, keyboardText, Log).Create();
                    break;

                case WindowState.ErrorAutoTransferChoice:
                    modal = new ConfirmationWindowFactory(loadedScreens).Create(Brarovo.Front.Api.TordeNo.Common.InternalMessage.OrderSaveError, "popupAutoTransferError");
                    break;

                case WindowState.StornoProductSelectWriteoff:
                    modal = new StornoProductsSelectWriteoffFactory(loadedScreens).Create();
                    break;

                case WindowState.StornoProductSelectPayment:
                    modal = new StornoProductSelectPaymentFactory(loadedScreens).Create();
                    break;

                case WindowState.StornoProductsCancel:
                    modal = new ConfirmationWindowFactory(loadedScreens).Create(Brarovo.Front.Api.TordeNo.Common.InternalMessage.ConfirmRefundCancel);
                    break;

                case WindowState.NonFiscalPaymentModeCancellation:
                    modal = new ConfirmationWindowFactory(loadedScreens).Create(InternalMessage.ConfirmNonFiscalPaymentCancellation);
                    break;

                // Caps lock is turned off before delivery number entry.
                case WindowState.DeliveryOrderNumber:
                    keyboardCapsLock = false;
                    window = KeyboardWindow();
                    break;

                case WindowState.PrintChequeSearchChoice:
                    modal = new PrintChequeSearchChoiceFactory(loadedScreens).Create();
                    Log.Info("PrintChequeSearchChoice - clear input");
                    pinCode.ClearInput();
                    break;

                case WindowState.PrintChequeSelectDate:
                    modal = new PrintChequeSelectDateWindowFactory(PrintCheque.PrintOrderSearchParams, loadedScreens, settings).Create();
                    break;

                case WindowState.PrintChequeSelectOrderNum:
                    modal = pinCode.GetWindow("Введите номер заказа", false, true, PrintCheque.OrderNum);
                    break;

                case WindowState.PrintChequeOrderSelection:
                    modal = new GetPrintChequeOrderSelectWindowFactory(loadedScreens, PrintCheque.Orders, PrintCheque.SelectedOrderIndex).Create(PrintCheque.Orders);
                    break;

                case WindowState.PrintChequeYesNoOrderNum:
                    modal = new ConfirmationWindowFactory(loadedScreens).MakePrintChequeYesNoOrderNumModal(ref ConfirmMsg, PrintCheque.OrderNum);
                    break;

                case WindowState.PrintChequeSelectPointOfSale:
                    modal = new PrintChequeSelectPointOfSaleWindowFactory(loadedScreens, Storno.PointsOfSale, PrintCheque.PrintOrderSearchParams).Create();
                    break;

                case WindowState.PrintChequeSelectOrderMinSum:
                    modal = pinCode.GetWindow(InternalMessage.EnterMinimalChequeSum, 
                        isSecretInput: false, 
                        isDefaultPinActionSet: true, 
                        PrintCheque.PrintOrderSearchParams.OrderMinSum?.ToString());
                    break;

                case WindowState.PrintChequeSelectOrderMaxSum:
                    modal = pinCode.GetWindow(InternalMessage.EnterMaximalChequeSum,
                        isSecretInput: false,
                        isDefaultPinActionSet: true,
                        PrintCheque.PrintOrderSearchParams.OrderMaxSum?.ToString());
                    break;

                case WindowState.Progress:
                    modal = new ProgressWindowFactory(loadedScreens, ErrorMsg).Create();
                    break;

                case WindowState.ChooseInfoPromo:
                    MakeChooseInfoPromoModal();
                    break;

                case WindowState.ChooseCancelPromo:
                    MakeChooseCancelPromoModal();
                    break;

                case WindowState.LoadStateUI:
                    modal = new LoadStateUIWindowFactory(loadedScreens, reportMsg, ReportText).Create();
                    break;

                case WindowState.BumpShowLoadStatus:
                    modal = new BumpLoadStatusWindowFactory(loadedScreens, BumpLoadStatusSerialized).Create();
                    break;

                case WindowState.BumpSelectTerminal:
                    modal = new BumpSelectWindowFactory(loadedScreens, Storno.BumpTerminals, Storno.SelectedBumpTerminalIndex).Create();
                    break;

                case WindowState.Message:
                    modal = MessageModalWindow();
                    break;

                case WindowState.DTRunnerCommandChoice:
                    modal = DtRunnerCommandChoiceWindow();
                    break;

                case WindowState.ProductInfo:
                    modal = new ProductInfoFactory().Create(loadedScreens, ProductInfoText, ProductInfoImage);
                    break;

                case WindowState.ChooseCombo:
                    MakeChooseComboModal();
                    break;

                case WindowState.ChooseOrderOrigin:
                    // The picker is rebuilt on every render but keeps the previous selection
                    // index, or 0 on first show.
                    chooseOrderOrigin = new GenericChooseItem<string>(terminalData.HostRestaurantSections,
                        section => section,
                        loadedScreens,
                        chooseOrderOrigin?.Selection ?? 0,
                        "Выберите отделение");
                    break;

                case WindowState.ChooseMainDisplay:
                    screenSelection = new ScreenSelection(settings.Common.DefaultScreen, loadedScreens);
                    break;

                case WindowState.ChooseNonFiscalPayment:
                    chooseNonFiscalPayment = new GenericChooseItem<string>(XmlSerializerHelper.Deserialize<string[]>(ChooseNonFiscalPaymentData),
                        section => section,
                        loadedScreens,
                        chooseNonFiscalPayment?.Selection ?? 0,
                        "Выберите нефискальный тип оплаты");
                    break;

                case WindowState.MultipleKitchenMonitorConfiguration:
                    modal = multipleKitchenMonitor.GetWindow(XmlSerializerHelper.Deserialize<KitchenMonitorSelectionData>(KitchenMonitorSelectionData));
                    break;

                case WindowState.KitchenTurnOffConfirmation:
                    modal = new ConfirmationWindowFactory(loadedScreens).Create(ConfirmMsg);
                    break;

                case WindowState.ExpiredKitchenOrders:
                    modal = new ExpiredKitchenOrdersWindowFactory(loadedScreens, ExpiredKitchenOrders).Create();
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the combo picker from ChooseComboData and keeps the current highlight across
        /// renders. A first show starts at 0.
        /// </summary>
        private void MakeChooseComboModal()
        {
            int selection = 0;
            if (chooseCombo != null)
            {
                selection = chooseCombo.Selection;
            }

            chooseCombo = new GenericChooseItem<ComboChooseDto>(XmlSerializerHelper.Deserialize<ComboChooseDto[]>(ChooseComboData),
                combo => combo.Name,
                loadedScreens,
                selection,
                "Выберите");
        }

        /// <summary>
        /// The cancel variant of the promo modal, built with true. Like the info variant below, it
        /// keeps the previous selection.
        /// </summary>
        private void MakeChooseCancelPromoModal()
        {
            int selection = 0;
            if (promoModal != null)
            {
                selection = promoModal.Selection;
            }

            promoModal = new Promos(settings, promos, loadedScreens, true);
            promoModal.Selection = selection;
        }

        private void MakeChooseInfoPromoModal()
        {
            int selection = 0;
            if (promoModal != null)
            {
                selection = promoModal.Selection;
            }

            promoModal = new Promos(settings, promos, loadedScreens, false);
            promoModal.Selection = selection;
        }

        /// <summary>
        /// Records the title and builds the report modal with ReportText.
        /// </summary>
        private ModalWindow MakeReportWindow(string msg)
        {
            reportMsg = msg;
            return new ReportWindowFactory(loadedScreens, reportMsg, ReportText)
                .Create();
        }

        /// <summary>
        /// ScreenName must hold at least four words: screen, sum, operator, operation, then an
        /// optional message. "X 1500 A B wait here" gives paymentSum "1500", operator "A",
        /// operation "B" and message "wait here".
        /// </summary>
        private ModalWindow MakePaymentWaitModal()
        {
            string[] splitedScreenName = ScreenName.Split(' ');
            paymentSum = splitedScreenName[1];
            string @operator = splitedScreenName[2];
            string businessOperation = splitedScreenName[3];
            waitingMsg = string.Join(" ", splitedScreenName.Skip(4));

            return new PaymentWindowFactory(loadedScreens, waitingMsg, Log, paymentSum, @operator, businessOperation).Create();
        }

        /// <summary>
        /// Runs when the controller has pushed new data. It reloads configuration if asked,
        /// refreshes modifiers, promos, the choose item and terminal data, then renders. After that
        /// it either idles, starts an automatic drive-thru refresh, or handles a press that was
        /// waiting for this update.
        /// </summary>
        public void ViewUpdateAction()
        {
            Log.Trace("SelectedLines: {@SelectedLines} ReceiptLines: {@ReceiptLines}.", ReceiptSelected, ReceiptLines);
            Log.Info("WindowsState: {@WindowsState}, ScreenName: {@ScreenName}, ErrorMsg: {@ErrorMsg}", windowState, ScreenName, ErrorMsg);
            Log.Info("AdditionalScreen: {@AdditionalScreen}, ChooseName {@ChooseName}", AdditionalScreen, ChooseNames);

            ReadConfigIfNeeded();

            LoadModificatorsIfNeeded();

            MakePromosIfNeeded();
            
            if (!string.IsNullOrEmpty(ChooseItemStr))
            {
                chooseItem = new ChooseItem(ChooseItemStr, loadedScreens);
            }

            RestrictButtonsIfNeeded();

            InternalViewUpdate();
            if (ComponentState != States.SendUserActionToController)
            {
                // A changed drive-thru order count queues the automatic refresh command instead of
                // going idle.
                if (windowState == WindowState.DriveThru && DriveThruScreen.countChanged)
                {
                    ControllerUserAction = "АвтЗакАвтоОбнв";
                    ComponentState = States.SendUserActionToController;
                }
                else
                {
                    ComponentState = States.WaitForViewUpdateOrUserAction;
                }
            }
            else
            {
                // A press that was waiting in SendUserActionToController is checked against the
                // fresh screen first.
                if (ControllerUserAction.StartsWith("DriveThru"))
                {
                    // The text "DriveThru " is ten characters long, so index 10 holds the card
                    // digit: "DriveThru 2" gives 2. If the title at that position has changed
                    // since the press, or the card is gone, the press is dropped.
                    int indx = ControllerUserAction[10] - '0';
                    if (indx >= driveThruTitles.Count || driveThruTitle != driveThruTitles[indx])
                    {
                        Log.Warn("Игнорируем нажатие пользователя на экране списка автозаказов, так как экран изменился.");
                        ComponentState = States.WaitForViewUpdateOrUserAction;
                    }
                }
                else if (ControllerUserAction != "АвтЗакАвтоОбнв")
                {
                    // Any other pending press is read again from SerializedInput and run through
                    // the input pipeline against the new screen.
                    InputUserActionAction();
                }
            }
        }

        /// <summary>
        /// Terminal data is refreshed on every update. The button restriction is applied once,
        /// using the cash type of the first data received.
        /// </summary>
        private void RestrictButtonsIfNeeded()
        {
            if (!string.IsNullOrWhiteSpace(SerializedTerminalData))
            {
                terminalData = XmlSerializerHelper.Deserialize<CashTerminalData>(SerializedTerminalData);
                if (!restrictionsInitialized)
                {
                    InitButtonsRestriction restriction = new InitButtonsRestriction();
                    restriction.Do(terminalData.CashType);
                    restrictionsInitialized = true;
                }
            }
        }

        /// <summary>
        /// The promo list always matches PromosDto: it is cleared, then refilled from each
        /// serialized entry.
        /// </summary>
        private void MakePromosIfNeeded()
        {
            if (PromosDto.Count > 0)
            {
                promos.Clear();
                foreach (string promo in PromosDto)
                {
                    var qrInfo = XmlSerializerHelper.Deserialize<QrInfo>(promo);
                    promos.Add(qrInfo);
                }
            }
            else
            {
                promos.Clear();
            }
        }

        /// <summary>
        /// Both modifier helpers are loaded against the selected receipt row, or reset when no
        /// modifiers were sent.
        /// </summary>
        private void LoadModificatorsIfNeeded()
        {
            if (ModificatorsDto.Count > 0)
            {
                grillMenuData.Load(ModificatorsDto, ReceiptSelected);
                modificatorsMenuData.Load(ModificatorsDto, ReceiptSelected);
            }
            else
            {
                grillMenuData.Reset();
                modificatorsMenuData.Reset();
            }
        }

        private void ReadConfigIfNeeded()
        {
            if (NeedReloadConfigurationData)
            {
                Log.Debug("Need reload configuration data.");
                ReadConfigurationData();
                Log.Debug("Configuration data was readed.");
            }
        }

        /// <summary>
        /// Input is accepted only when idle and when no built frame is waiting to be handed on.
        /// </summary>
        public bool InputUserActionCondition()
        {
            return ComponentState == States.WaitForViewUpdateOrUserAction && string.IsNullOrEmpty(SerializedAction);
        }

        /// <summary>
        /// Keypad and payment logic live in ProcessTenderInputButton. It gets the typed value and
        /// multiplier by reference and callbacks for payment, state changes and spinner. The tender
        /// screen is redrawn unless it clears viewUpdated.
        /// </summary>
        private void ProcessTenderInputs(string input)
        {
            bool viewUpdated = true;
            new ProcessTenderInputButton().Do(ref viewUpdated, input, ref tenderValue, ref tenderMultiplier, ProcessPayment, OrderTotal, Paid, ref ControllerUserAction, SetCompState, ShowSpinner);

            if (viewUpdated)
            {
                window = TenderWindow();
                ViewAction(window, modal);
            }
        }

        private void SetCompState(States compState)
        {
            ComponentState = compState;
        }

        /// <summary>
        /// Puts the sum into the display, redraws, and then prepares "AddTender &lt;sum&gt;". A sum
        /// of 5000 gives "AddTender 5000".
        /// </summary>
        private void ProcessPayment(int  paymentSum)
        {
            tenderValue = paymentSum;
            window = TenderWindow();
            ViewAction(window, modal);
            // просим контроллер выполнить ввод
            ControllerUserAction = "AddTender " + paymentSum.ToString();
        }

        /// <summary>
        /// Checks run in order and the first match wins. First come pass-through commands, then
        /// screen switches and sizes, then local toggles and modifier handling. Anything left is
        /// treated as a product code or a screen name by ProcessSpecialInput.
        /// </summary>
        private void ProcessProductInputs(string input)
        {
            // The order list request shows a spinner before it is sent.
            if (userAction == "СписокЗак")
            {
                ShowSpinner();
                SetActionAndSendToController(userAction);
                return;
            }

            if (CheckAction.IsActionCheckOutInsideOutsideDelivery(userAction)
                || CheckAction.IsActionModifierTypeAddOrRemove(userAction)
                || userAction == "Назад"
                || userAction == "СделМалКомбо"
                || userAction == "СделСтКомбо"
                || userAction == "СделБлКомбо"
                || userAction == "Локатор"
                || userAction == "ОплатаКартой"
                || userAction == "QR"
                || userAction == "МультиЗакОнОф"
                || userAction == "МультиЗакОфОн"
                || userAction == "МобЗаказ"
                || userAction == "Подсказка"
                || userAction == "ПодсказкаКидзКомбо"
                || userAction == "ГрильМеню")
            {
                // Adding or removing a modifier type resets the modifier paging before the command
                // is sent.
                if (CheckAction.IsActionModifierTypeAddOrRemove(userAction))
                {
                    modificatorsMenuData.Reset();
                }

                SetActionAndSendToController(userAction);
                return;
            }

            if (CheckAction.IsActionToSendToControllerUnchanged(userAction))
            {
                SetActionAndSendToController(userAction);
                return;
            }

            // All the lunch and breakfast variants are sent as the single command "ОбедЗавтр".
            if (CheckAction.IsActionLunchBreakfast(userAction))
            {
                SetActionAndSendToController("ОбедЗавтр");
                return;
            }

            // Эти действия можно пропустить, т.к. они приходят при переходе между экранами,
            // создавая при этом ReceiptAction , что входит в основной обработчик receiptAction функции ProcessCommonInput()
            if (userAction == "_БезВыбран" 
                || userAction == "_ДопВыбран")
            {
                // Nothing is sent for these two presses.
                return;
            }

            // IsScreenName reports the target plus wait and reset flags for a screen change.
            // ProcessScreenName turns them into the command and state.
            if (new IsScreenName().GetBool(userAction, out bool wait, out bool reset, out string str, loadedScreens, ScreenName))
            {
                SetActionAndState(new ProcessScreenName().Process(loadedScreens, userAction, str, wait, reset));
                return;
            }

            if (CheckAction.IsActionSizeSmallMediumBig(userAction))
            {
                ProcessSizeInput();
                return;
            }

            if (userAction == "Выход")
            {
                ProcessExitInput();
                return;
            }

            // Price and info toggles redraw the grid at once, without asking the controller.
            // Turning one on turns the other off.
            if (userAction == "ЦеныОфОн")
            {
                showPrices = true;
                showInfo = false;
                window = MainWindow();
                ViewAction(window, modal);
                return;
            }

            if (userAction == "ЦеныОнОф")
            {
                showPrices = false;
                window = MainWindow();
                ViewAction(window, modal);
                return;
            }

            if (userAction == "ИнфоОфОн")
            {
                showInfo = true;
                showPrices = false;
                window = MainWindow();
                ViewAction(window, modal);
                return;
            }

            if (userAction == "ИнфоОнОф")
            {
                showInfo = false;
                window = MainWindow();
                ViewAction(window, modal);
                return;
            }

            if (userAction == "УдалПрод")
            {
                ProcessActionDeleteProduct();
                return;
            }

            // Shows the next page of modifiers.
            if (userAction == "_ЕЩЁ")
            {
                modificatorsMenuData.Next();
                InternalViewUpdate();
                return;
            }

            if (userAction == "БезЛьда")
            {
                ProcessInputNoIce();
                return;
            }

            // An underscore press on a modifier overlay is a size change or a modifier choice. On
            // other screens it falls through to later checks.
            if (userAction.IndexOf('_') == 0)
            {
                if (AdditionalScreen == "БезМодификатор" || AdditionalScreen == "ДопМодификатор")
                {
                    ProcessInputUnderscoreModifiers();
                    return;
                }
            }

            // Clearing the choice depends on how many sauce types are loaded.
            if (userAction == "ОчистВбр")
            {
                ProcessInputClearChoice();
                return;
            }

            ProcessSpecialInput(input);
        }

        /// <summary>
        /// Closing a modifier overlay is reported to the controller. Any other exit is treated as a
        /// reset screen change.
        /// </summary>
        private void ProcessExitInput()
        {
            if (AdditionalScreen == "БезМодификатор" || AdditionalScreen == "ДопМодификатор")
            {
                SetActionAndSendToController("ModificatorsScreenClosed");
            }
            else
            {
                SetActionAndState(new ProcessScreenName().Process(loadedScreens, userAction, string.Empty, false, true));
            }
        }

        /// <summary>
        /// FindAndLoadComboCode fills the code and its flags from the button's code element. With a
        /// code, a product press adds the product, or asks for info when info mode is on. Without a
        /// code, the press is tried as a screen name.
        /// </summary>
        private void ProcessSpecialInput(string input)
        {
            string code = string.Empty;
            bool isCombo = false;
            bool isComboPart = false;
            string isHappyHour = "0";
            string size = string.Empty;
            string comboSizeDesired = string.Empty;

            new FindAndLoadComboCode(loadedCodes).LoadCodes(input, ref code, ref isCombo, ref isComboPart,
                                                                ref isHappyHour, ref size, ref comboSizeDesired);
            if (!string.IsNullOrEmpty(code))
            {
                if (!showInfo)
                {
                    ProcessCodeInput(code, isCombo, isComboPart, isHappyHour, size, comboSizeDesired);
                }
                else
                {
                    ProcessInfoInput(code, isCombo);
                }

                return;
            }

            ProcessNonCodeInput(input);
        }

        /// <summary>
        /// The input is checked against "screen" names first, which also removes any overlay, and
        /// then against "additional" overlay names. An input matching neither changes nothing.
        /// </summary>
        private void ProcessNonCodeInput(string input)
        {
            bool change = false;

            XElement screens = loadedScreens;
            foreach (XElement scr in screens.Elements("screen"))
            {
                if (scr.Attribute("name").Value == input)
                {
                    ScreenName = input;
                    AdditionalScreen = string.Empty;
                    window = MainWindow();
                    ViewAction(window, modal);
                    change = true;
                    break;
                }
            }

            if (change)
            {
                return;
            }

            foreach (XElement scr in screens.Elements("additional"))
            {
                if (scr.Attribute("name").Value == input)
                {
                    AdditionalScreen = input;
                    window = MainWindow();
                    ViewAction(window, modal);
                    break;
                }
            }
        }

        /// <summary>
        /// Builds the add command from the code flags. Product code 100 with happy hour "0" gives
        /// "AddProduct 100 0", plus the portion size if one was chosen. Combo 200 with combo size L
        /// gives "AddCombo 200 L". A combo part with no combo size gives "AddComboPart 300 null",
        /// plus its own size if it has one.
        /// </summary>
        private void ProcessCodeInput(string code, bool isCombo, bool isComboPart, string isHappyHour, string codeSize, string comboSize)
        {
            if (isComboPart)
            {
                ControllerUserAction = "AddComboPart";
            }
            else if (isCombo)
            {
                ControllerUserAction = "AddCombo";
                // For a combo the size argument is the combo size, not the code size.
                codeSize = comboSize;
            }
            else
            {
                ControllerUserAction = "AddProduct";
            }

            ControllerUserAction = ControllerUserAction + " " + code;
            if (!isComboPart && !isCombo)
            {
                ControllerUserAction = ControllerUserAction + " " + isHappyHour;
            }

            // A combo part always sends a size word, with "null" standing in for an empty combo
            // size.
            if (isComboPart)
            {
                string size = comboSize;
                if (size == string.Empty)
                {
                    size = "null";
                }

                ControllerUserAction = ControllerUserAction + " " + size;
            }

            // The chosen portion applies only to plain products outside happy hour. Otherwise the
            // code's own size, if any, is sent.
            if (!string.IsNullOrEmpty(sizePortion) && !isCombo && !isComboPart && isHappyHour == "0")
            {
                ControllerUserAction = ControllerUserAction + " " + SizePortionToProductSize.GetSizeString(sizePortion, settings);
            }
            else if (!string.IsNullOrEmpty(codeSize))
            {
                ControllerUserAction = ControllerUserAction + " " + codeSize;
            }

            // The portion is cleared once used, so the next product starts without a size.
            sizePortion = string.Empty;
            ComponentState = States.SendUserActionToController;
        }

        /// <summary>
        /// Only plain products can be queried. A combo press in info mode sends nothing and leaves
        /// the state idle.
        /// </summary>
        private void ProcessInfoInput(string code, bool isCombo)
        {
            if (!isCombo)
            {
                ControllerUserAction = "GetProductInfo " + code;
                ComponentState = States.SendUserActionToController;
            }
        }

        /// <summary>
        /// With several sauce types a picker opens. With one type, sauce 0 is cleared directly.
        /// With none, an error command is sent.
        /// </summary>
        private void ProcessInputClearChoice()
        {
            var sauceTypesCount = grillMenuData.CountSaucesTypes();
            if (sauceTypesCount > 1)
            {
                sauceModal = new Sauces(grillMenuData.modifs, Multiplier, loadedScreens);
                InternalViewUpdate();
            }
            else if (sauceTypesCount == 1)
            {
                ControllerUserAction = "ClearSauce 0";
                ComponentState = States.SendUserActionToController;
            }
            else
            {
                SetActionAndSendToController("Ошибка ОчистВбр");
            }
        }

        /// <summary>
        /// "_Большой", "_Средний" and "_Маленький" become "ChangeSize" followed by the word without
        /// its underscore. Any other press adds or removes a modifier in group 0.
        /// </summary>
        private void ProcessInputUnderscoreModifiers()
        {
            if (userAction == "_Большой" 
                || userAction == "_Средний" 
                || userAction == "_Маленький")
            {
                ControllerUserAction = "ChangeSize " + userAction.Substring(1);
            }
            else
            {
                // On the removal screen "_X" gives "Modificator 0 - _X". On the adding screen the
                // prefix ends in a space, so the result is "Modificator 0  _X" with two spaces.
                if (AdditionalScreen == "БезМодификатор")
                {
                    ControllerUserAction = "Modificator 0 -";
                }
                else if (AdditionalScreen == "ДопМодификатор")
                {
                    ControllerUserAction = "Modificator 0 ";
                }

                ControllerUserAction += " ";
                ControllerUserAction += userAction;

                InternalViewUpdate();
            }

            ComponentState = States.SendUserActionToController;
        }

        /// <summary>
        /// Finds the first modifier group that is full and contains ice with a non-zero amount, and
        /// removes the ice from it. A match at index 2 sends "Modificator 2 - _Лед". With no match
        /// nothing is sent.
        /// </summary>
        private void ProcessInputNoIce()
        {
            int modifIndex = modificatorsMenuData.modifs.FindIndex(modif =>
                modif.CurrentChoose == modif.MaxChoose
                && modif.Other.Any(o => o.Any(m => m.Name == "Лед" && m.Amount != 0)));

            if (modifIndex != -1)
            {
                ControllerUserAction = string.Format("{0} {1} - _Лед", "Modificator", modifIndex);
                InternalViewUpdate();
                ComponentState = States.SendUserActionToController;
            }
        }

        /// <summary>
        /// Deletion needs at least one receipt row and a selected index from 0 to receiptItems - 1.
        /// In any other case the controller gets the error command.
        /// </summary>
        private void ProcessActionDeleteProduct()
        {
            if (receiptItems > 0)
            {
                if (ReceiptSelected >= 0 && ReceiptSelected < receiptItems)
                {
                    SetActionAndSendToController("DeleteProduct " + ReceiptSelected.ToString());
                }
                else
                {
                    Log.Warn("Удаление запрещено, если строка не выделена");
                    SetActionAndSendToController("Ошибка УдалПрод");
                }
            }
            else
            {
                SetActionAndSendToController("Ошибка УдалПрод");
            }
        }

        /// <summary>
        /// Maps "М", "С" and "Б" to their size words. Pressing the size already chosen clears it:
        /// "С" twice leaves no portion.
        /// </summary>
        private void ProcessSizeInput()
        {
            string size = string.Empty;
            if (userAction == "М")
            {
                size = "Маленькая";
            }
            else if (userAction == "С")
            {
                size = "Средняя";
            }
            else if (userAction == "Б")
            {
                size = "Большая";
            }

            sizePortion = size == sizePortion ? string.Empty : size;
            InternalViewUpdate();
        }

        /// <summary>
        /// Checks run in order and the first match wins. Keyboard-resetting and back commands come
        /// first, then reports, pass-through commands, stop-list actions, the history and search
        /// resets, the keyboard screens, the QR commands and the screen and command lookups. A
        /// press that matches nothing does nothing.
        /// </summary>
        private void ProcessFunctionInputs(string input)
        {
            if (CheckAction.IsFunctionInputToSendUnchangedWithKeyboardReset(input))
            {
                keyboardText = string.Empty;
                SetActionAndSendToController(input);
                return;
            }

            // Going back also clears the price and info overlays.
            if (input == Id.Назад.ToString())
            {
                showPrices = false;
                showInfo = false;
                SetActionAndSendToController(input);
                return;
            }

            if (buttonsReportCodes.ContainsKey(input))
            {
                ProcessReportCodeInput();
                return;
            }

            if (CheckAction.IsFunctionActionToSendUnchanged(input))
            {
                SetActionAndSendToController(input);
                return;
            }

            // Putting items on the stop list or making them active is sent only when something is
            // selected.
            if (input == "ВСтоп" || input == "Актив")
            {
                if (SelectedStopListItemsId.Any())
                {
                    SetActionAndSendToController(input);
                }

                return;
            }

            if (input == "ИсторияЗаказов")
            {
                ResetSelectedPastOrder();
                return;
            }

            if (input == "УпрСтопЛистПрод")
            {
                PrepareKeyboardForStopList();
                return;
            }

            // The keyboard processors take caps lock, language, selected field and text by
            // reference, so they can set up the keyboard before it is shown.
            if (input == "ЭлектрЧек")
            {
                SetActionAndState(new ProcessDigitalCheckInput().Process(input, ref keyboardCapsLock, ref keyboardLanguage, Phone, Email, ref keyBlockSelectedButton, ref keyboardText));
                return;
            }

            if (input == "ВводQRкод")
            {
                SetActionAndState(new ProcessEnterQrCodeInput().Process(input, ref keyboardCapsLock, ref keyboardLanguage, ref keyboardText));
                return;
            }

            if (input == "ОтмQRкод")
            {
                SetActionAndState(new ProcessCancelQrCodeInput().Process(promos, settings, input));
                return;
            }

            if (input == "ИнфПоQRкоду")
            {
                SetActionAndState(new ProcessInfoQrCodeInput().Process(promos, settings, input));
                return;
            }
            
            if (input == "ПечКопЧек")
            {
                PrintChequeResetSearchParams();
                return;
            }

            if (input == "ВозмЗак")
            {
                StornoResetSearchParams();
                return;
            }

            // Moves through history within bounds. With three past orders the index stays between
            // 0 and 2, and the press is still sent so the controller can redraw.
            if (input == "ИстЗакВперед")
            {
                if (selectedPastOrder < PastOrders.Length - 1)
                {
                    selectedPastOrder += 1;
                }

                SetActionAndSendToController(input);
                return;
            }

            if (input == "ИстЗакНазад")
            {
                if (selectedPastOrder > 0)
                {
                    selectedPastOrder -= 1;
                }

                SetActionAndSendToController(input);
                return;
            }

            // The receipt side is switched here first. The controller is told about the switch
            // too.
            if (input == "ЭкранЛП")
            {
                receiptLeft = !receiptLeft;
                SetActionAndSendToController(input);
                return;
            }

            bool wait;
            bool reset;
            string str;
            if (new IsScreenName().GetBool(input, out wait, out reset, out str, loadedScreens, ScreenName))
            {
                SetActionAndState(new ProcessScreenName().Process(loadedScreens, input, str, wait, reset));
                return;
            }

            if (buttonsWithCommands.ContainsKey(input))
            {
                SetActionAndState(new ProcessCommandInput().Process(input, buttonsWithCommands));
                return;
            }

            // Stop-list filters send the current search text as well: filter F with typed "ab"
            // sends "F ab".
            if (CheckAction.IsStopListFilterAction(input))
            {
                SetActionAndSendToController(input + " " + keyboardText);
                return;
            }

            if (input == "НазначГлавЭкр")
            {
                SetActionAndSendToController(input);
            }
        }

        private void ResetSelectedPastOrder()
        {
            selectedPastOrder = 0;
            SetActionAndSendToController(userAction);
        }

        /// <summary>
        /// The stop-list search starts with caps on, language 1 and empty text.
        /// </summary>
        private void PrepareKeyboardForStopList()
        {
            keyboardCapsLock = true;
            keyboardLanguage = 1;
            keyboardText = "";
            SetActionAndSendToController(userAction);
        }

        /// <summary>
        /// Sends "ReportMarkup &lt;id&gt; &lt;date&gt;", where the date is today's short date in
        /// the current culture.
        /// </summary>
        private void ProcessReportCodeInput()
        {
            reportId = buttonsReportCodes[userAction];
            reportName = userAction;
            SetActionAndSendToController("ReportMarkup " + reportId + " " + DateTime.Now.ToShortDateString());
        }

        /// <summary>
        /// A new search starts each time refund is opened.
        /// </summary>
        private void StornoResetSearchParams()
        {
            Storno.Search = new StornoOrderSearchParams();
            Storno.OrderNum = string.Empty;
            SetActionAndSendToController(userAction);
        }

        private void PrintChequeResetSearchParams()
        {
            PrintCheque.PrintOrderSearchParams = new PrintOrderSearchParams();
            PrintCheque.OrderNum = string.Empty;
            SetActionAndSendToController(userAction);
        }

        /// <summary>
        /// Grill screen presses: done, cancel, remove, scroll, modifier choice or tab choice.
        /// Scrolling and tab choice redraw only when grillMenuData reports a change.
        /// </summary>
        private void ProcessGrillMenuInput(string input)
        {
            if (input == "_Готово")
            {
                grillMenuData.ResetTab();
                SetActionAndSendToController(userAction);
            }
            else if (input == "_Отмена")
            {
                // Cancel clears the modifier groups before the command is built. The command
                // carries the press and the selected modifiers.
                grillMenuData.modifs.Clear();
                ControllerUserAction = userAction + " " + grillMenuData.selectedModificators;
                grillMenuData.ResetTab();
                ComponentState = States.SendUserActionToController;
            }
            else if (input == "_Убрать")
            {
                SetActionAndSendToController(userAction + " " + grillMenuData.selectedModificators);
            }
            else if (userAction == "_Вниз")
            {
                if (grillMenuData.Down())
                {
                    InternalViewUpdate();
                }
            }
            else if (userAction == "_Вверх")
            {
                if (grillMenuData.Up())
                {
                    InternalViewUpdate();
                }
            }
            else
            {
                // An underscore press longer than one character is a grill modifier. Any other
                // press is tried as a tab name.
                if (input.Length > 1 && input[0] == '_')
                {
                    SetActionAndState(new ProcessGrillModifierUnderscoreInput().Process(ref input, grillMenuData));
                    InternalViewUpdate();
                }
                else if (grillMenuData.SelectTab(input))
                {
                    InternalViewUpdate();
                }
            }
        }

        /// <summary>
        /// Edits keyboardText for the QR, receipt, delivery and stop-list keyboards. Stop-list
        /// typing clears receiptRefresh so that the buffered stop-list receipt is reused. The
        /// screen is redrawn unless a processor turns the update off.
        /// </summary>
        private void ProcessKeyboardInputs(string input)
        {
            bool viewUpdate = true;
            bool isFunctional = WindowState == WindowState.Function;
            bool isEnterQR = WindowState == WindowState.QRCode;
            bool isAdriverOrderNumberInput = WindowState == WindowState.DeliveryOrderNumber;
            
            // On function screens the next render reuses the buffered stop-list receipt.
            receiptRefresh = !isFunctional;
            
            // Delivery entry starts from the text shown on screen, which may be the placeholder
            // pattern.
            if (isAdriverOrderNumberInput && string.IsNullOrEmpty(keyboardText))
            {
                keyboardText = ((NormalWindow)window).InputText;
            }

            // Four-character presses such as "КЛВ7" are character keys handled by the numeric
            // processor. It checks the delivery number format and returns whether to redraw.
            if (input.Length == 4)
            {
                viewUpdate = new ProcessKeyboardNumericInputReturnIsViewUpdate().GetBool(keyBlockSelectedButton, ref keyboardText, DeliveryInfo,
                    input, viewUpdate,
                    isFunctional, isEnterQR, isAdriverOrderNumberInput);
            }
            else
            {
                switch (input)
                {
                    // Clearing on the stop-list screen also clears the filter on the controller
                    // side.
                    case "КЛВCLEAR":
                        keyboardText = string.Empty;
                        if (isFunctional)
                        {
                            SetActionAndSendToController("StopListClear");
                        }
                        break;

                    case "КЛВBACKSPACE":
                        // Delivery numbers lose a digit through DeliveryInfo so the placeholders
                        // stay in place. Other text simply loses its last character.
                        if (keyboardText.Length > 0)
                        {
                            keyboardText = isAdriverOrderNumberInput
                                ? DeliveryInfo.RemoveLastDigitFromOrderNumber(keyboardText)
                                : keyboardText.Substring(0, keyboardText.Length - 1);
                        }
                        break;

                    // Both arrow keys toggle caps lock, except on function screens.
                    case "КЛВUP":
                    case "КЛВDOWN":
                        if (!isFunctional)
                        {
                            keyboardCapsLock = !keyboardCapsLock;
                        }
                        break;

                    case "КЛВENGRUS":
                        keyboardLanguage = (byte)(keyboardLanguage == 1 ? 0 : 1);
                        break;

                    case "ТЕЛЕФОН":
                        keyBlockSelectedButton = 0;
                        keyboardText = PhoneNumberHelper.ParseInput(Phone);
                        break;

                    case "ЭЛ.ПОЧТА":
                        keyBlockSelectedButton = 1;
                        keyboardText = Email;
                        break;

                    // Spaces are allowed in the e-mail field and in stop-list search, but never in
                    // QR or delivery entry.
                    case "КЛВSPACE":
                        if ((keyBlockSelectedButton == 1 || isFunctional) &&
                            !isEnterQR && !isAdriverOrderNumberInput)
                        {
                            keyboardText += " ";
                        }
                        break;

                    // These symbol keys type only in the e-mail field or in QR entry, never in
                    // delivery entry.
                    case "КЛВleft":
                        if ((keyBlockSelectedButton == 1 || isEnterQR) && !isAdriverOrderNumberInput)
                        {
                            keyboardText = keyboardText + "<";
                        }
                        break;

                    case "КЛВright":
                        if ((keyBlockSelectedButton == 1 || isEnterQR) && !isAdriverOrderNumberInput)
                        {
                            keyboardText = keyboardText + ">";
                        }
                        break;

                    case "КЛВAmper":
                        if ((keyBlockSelectedButton == 1 || isEnterQR) && !isAdriverOrderNumberInput)
                        {
                            keyboardText = keyboardText + "&";
                        }
                        break;

                    // Escape and Enter processors return an action and state together with a
                    // redraw flag, and may change the text, the receipt refresh flag and the
                    // selected field.
                    case "КЛВESC":
                        ActionAndState escapeActionAndState = new ProcessKeyboardEscapeReturnIsUpdate().Process(isFunctional, ref keyboardText,
                            ref receiptRefresh, ref keyBlockSelectedButton);
 
                        SetActionStateAndUpdateFlag(escapeActionAndState, ref viewUpdate);
                        break;

                    case "КЛВENTER":
                        ActionAndState enterActionAndState = new ProcessKeyboardEnterReturnIsUpdate()
                            .Process(keyboardText, isFunctional, isEnterQR, isAdriverOrderNumberInput, keyBlockSelectedButton, DeliveryInfo, ref receiptRefresh);

                        SetActionStateAndUpdateFlag(enterActionAndState, ref viewUpdate);
                        break;
                }
            }

            if (viewUpdate)
            {
                InternalViewUpdate();
            }
        }

        /// <summary>
        /// Routes a modal press by WindowState to its processor. Many processors change shared
        /// objects such as Storno, PrintCheque or pinCode. At the end the current window and modal
        /// are serialized again without a rebuild, unless a case turned update off.
        /// </summary>
        private void ProcessModalInput(string input)
        {
            bool update = true;

            switch (WindowState)
            {
                case WindowState.LocatorNum:
                    SetActionAndState(new ProcessLocatorInput().Process(input, pinCode, ref LocatorNum));
                    break;

                case WindowState.ManagerApprove:
                    SetActionAndState(new ProcessManagerApproveInput().Process(input, settings));
                    break;

                // These presses go straight to the controller with no local redraw.
                case WindowState.GetCashierNumber:
                case WindowState.PaymentWait:
                case WindowState.PaymentWaitCancel:
                    update = false;
                    SetActionAndSendToController(input);
                    break;

                case WindowState.StornoEnterOrderNum:
                    SetActionAndState(new ProcessStornoOrderInput().Process(input, Storno, pinCode, Log));
                    break;

                // The selection processor gets the open modal so it can move the highlight in
                // place, and it decides whether to redraw.
                case WindowState.StornoOrderSelection:
                    SetActionStateAndUpdateFlag(new ProcessStornoOrderSelectionInputReturnIsUpdate().Process(input, modal, Storno), ref update);
                    break;

                case WindowState.WriteOffSelectType:
                    SetActionStateAndUpdateFlag(new ProcessWriteOffSelectTypeInputReturnIsUpdate().Process(input, WriteOffPaymentTypes, ref writeOffPaymentTypeSelected), ref update);
                    break;

                case WindowState.WriteOffCancel:
                    SetActionAndState(new ProcessWriteOffCancelInput().Process(input));
                    break;

                case WindowState.WriteOffFinishYesNo:
                    SetActionAndState(new ProcessWriteOffFinishYesNoInput().Process(input, OrderTotal, Paid, WriteOffPaymentTypeSelected));
                    break;

                case WindowState.MultipleKitchenMonitorConfiguration:
                    SetActionAndState(ProcessKitchenListInput.Process(input));
                    break;

                case WindowState.KitchenTurnOffConfirmation:
                    SetActionAndState(new Input.ReturnsActionAndState.ProcessYesNoInput().Process(input));
                    break;

                case WindowState.NonFiscalPaymentConfirmation:
                case WindowState.StornoConfirm:
                case WindowState.EmployeeLimitsYesNo:
                    SetActionAndState(new Input.ReturnsActionAndState.ProcessYesNoInput().Process(input));
                    break;

                case WindowState.Report:
                    SetActionAndState(new ProcessReportInput().Process(input, reportId, reportName, ReportText));
                    break;

                case WindowState.OfferInfo:
                    ProcessOfferInfoInput(input);
                    break;

                case WindowState.EmployeeTabNumber:
                    SetActionAndState(new ProcessEmployeeTabNumberInput().Process(input, employeeTabNumber, OrderTotal, Paid, EmployeeTabNumberData));
                    break;

                case WindowState.SelectAlwaysOnTop:
                    SetActionAndState(new AlwaysOnTopChoiceInput().Process(input));
                    break;

                case WindowState.StornoSearchChoice:
                    SetActionAndState(new ProcessStornoSearchChoiceInput().Process(input));
                    break;

                case WindowState.StornoSelectDate:
                    SetActionStateAndUpdateFlag(new ProcessStornoSelectDateInputReturnIsUpdate().Process(update, modal, input, Storno, Log), ref update);
                    break;

                case WindowState.StornoSelectPointOfSale:
                    SetActionStateAndUpdateFlag(new ProcessStornoSelectPosInputReturnIsUpdate().Process(update, input, modal, Storno), ref update);
                    break;

                case WindowState.StornoSelectOrderMinSum:
                    SetActionAndState(new ProcessStornoSelectOrderMinSumInput().Process(input, pinCode, Storno, Log));
                    break;

                case WindowState.StornoSelectOrderMaxSum:
                    SetActionAndState(new ProcessStornoSelectOrderMaxSumInput().Process(input, pinCode, Storno, ref ErrorMsg, Log));
                    break;

                case WindowState.StornoWriteoffModeSelection:
                    SetActionStateAndUpdateFlag(new ProcessStornoWriteOffModeSelectionInputReturnIsUpdate().Process(input, Storno, ref waitingMsg, ref paymentSum), ref update);
                    break;

                // Keyboard keys edit the mobile search text and may redraw through the callback.
                // Any other press goes to the controller.
                case WindowState.SearchMobileOrder:
                    if (input.StartsWith("КЛВ"))
                    {
                        SetActionAndState(new ProcessMobileSearchInputs().Process(input, ref keyboardText, InternalViewUpdate));
                    }
                    else
                    {
                        SetActionAndSendToController(input);
                    }
                    break;

                case WindowState.MobileOrder:
                case WindowState.CancelledMobileOrder:
                case WindowState.ErrorAutoTransferChoice:
                    SetActionAndSendToController(input);
                    break;

                case WindowState.StornoProductSelectWriteoff:
                    SetActionStateAndUpdateFlag(new ProcessStornoProductSelectWriteOffReturnIsUpdate().Process(input, Storno), ref update);
                    break;

                case WindowState.StornoProductSelectPayment:
                    SetActionStateAndUpdateFlag(new ProcessStornoProductSelectPaymentInputReturnIsUpdate().Process(input, Storno), ref update);
                    break;

                case WindowState.StornoProductsCancel:
                    SetActionAndState(new ProcessStornoProductsCancelInput().Process(input));
                    break;

                case WindowState.NonFiscalPaymentModeCancellation:
                    SetActionAndState(new ProcessStornoProductsCancelInput().Process(input));
                    break;

                // The modal press itself, prefixed with "PrintCheque", is sent.
                case WindowState.PrintChequeSearchChoice:
                    SetActionAndSendToController("PrintCheque " + modalUserAction);
                    break;

                case WindowState.PrintChequeSelectDate:
                    SetActionStateAndUpdateFlag(new ProcessChequeSelectDateInputReturnIsUpdate().Process(update, modal, input, Log, ref PrintCheque.PrintOrderSearchParams), ref update);
                    break;

                case WindowState.PrintChequeSelectOrderNum:
                    SetActionAndState(new ProcessPrintChequeSelectOrderNumInput().Process(input, PrintCheque, pinCode, Log));
                    break;

                case WindowState.PrintChequeOrderSelection:
                    SetActionAndState(new ProcessPrintChequeOrderSelectionInput().Process(input, modal, PrintCheque));
                    break;

                case WindowState.PrintChequeYesNoOrderNum:
                    SetActionAndState(new ProcessPrintChequeYesNoOrderNumInput().Process(input, PrintCheque.SelectedOrder));
                    break;

                case WindowState.PrintChequeSelectPointOfSale:
                    SetActionStateAndUpdateFlag(new ProcessPrintChequeSelectPosReturnIsUpdate().Process(update, modal, input, ref PrintCheque.PrintOrderSearchParams), ref update);
                    break;

                case WindowState.PrintChequeSelectOrderMinSum:
                    SetActionAndState(new ProcessPrintChequeSelectOrderMinSumInput().Process(input, ref PrintCheque.PrintOrderSearchParams, pinCode, Log));
                    break;

                case WindowState.PrintChequeSelectOrderMaxSum:
                    SetActionAndState(new ProcessPrintChequeSelectOrderMaxSumInput().Process(input, ref PrintCheque.PrintOrderSearchParams, pinCode, ref ErrorMsg, Log));
                    break;

                // Only "ОК" closes these status modals. It does so by sending "Назад".
                case WindowState.LoadStateUI:
                case WindowState.BumpShowLoadStatus:
                    if (input == "ОК")
                    {
                        SetActionAndSendToController("Назад");
                    }
                    break;

                case WindowState.BumpSelectTerminal:
                    SetActionStateAndUpdateFlag(new ProcessBumpSelectTerminalInputReturnIsUpdate().Process(input, modal, Storno), ref update);
                    break;

                // A press equal to the Отмена id is sent as the РаннерАр id. Every other press is
                // sent as it is.
                case WindowState.DTRunnerCommandChoice:
                    SetActionAndSendToController(input == Id.Отмена.ToString("G")
                        ? Id.РаннерАр.ToString("G")
                        : input);
                    break;

                case WindowState.ProductInfo:
                    ProcessProductInfoInput(input);
                    break;

                case WindowState.ChooseMainDisplay:
                    SetActionAndState(new ProcessScreenSelectionInput().Process(modalUserAction, ref screenSelection));
                    break;

                case WindowState.ExpiredKitchenOrders:
                    if (input == "ПросрочЗакМиниОРБВых")
                    {
                        SetActionAndSendToController("Назад");
                    }
                    break;

                // Delivery number entry takes no modal presses. The frame is still serialized
                // again.
                case WindowState.DeliveryOrderNumber:
                    break;

                default:
                    Log.Warn("Ввод не обработан в состоянии: {0}", WindowState);
                    break;
            }

            if (update)
            {
                ViewAction(window, modal);
            }
        }

        /// <summary>
        /// Going back from offer info returns to the function window at once, without asking the
        /// controller.
        /// </summary>
        private void ProcessOfferInfoInput(string input)
        {
            if (input == "ОтчНазад")
            {
                windowState = WindowState.Function;
                InternalViewUpdate();
            }
        }

        /// <summary>
        /// Asking about another product sends the press. Leaving also turns info mode off before
        /// sending.
        /// </summary>
        private void ProcessProductInfoInput(string input)
        {
            if (input == "ПродИнфДрПрод")
            {
                ControllerUserAction = input;
                ComponentState = States.SendUserActionToController;
                return;
            }

            if (input == "ПродИнфВыход")
            {
                showInfo = false;
                ControllerUserAction = input;
                ComponentState = States.SendUserActionToController;
            }
        }

        /// <summary>
        /// Entry point for a UI event. It sets the state to idle first, so a handler that does not
        /// queue a command leaves the component ready for the next input. "Input" starts
        /// initialization, HID reads go to the HID processor, and all else takes the common path.
        /// </summary>
        public void InputUserActionAction()
        {
            DeserializeCombinedInputAndSetInputFields();
            
            perfActLog.LogActionGuid(ActionGuid, "ViewComponent.InputUserActionAction", "InputUserActionAction");
            ComponentState = States.WaitForViewUpdateOrUserAction;

            // "Input" sends "Init" and closes every special modal.
            if (userAction == "Input")
            {
                SendInitAction();
                return;
            }

            // Any action containing "HidBox" is a hardware reader event. It is handled the same
            // way on any screen.
            if (userAction.Contains("HidBox"))
            {
                SetActionAndState(new ProcessHidInput().Process(userAction, windowState, ScreenName, IsDeliveryMode, ref keyboardText,
                    InternalViewUpdate, settings,
                    ref ManagerId, ref ManagerCode, Log));
                return;
            }
            
            ProcessCommonInput();
        }

        /// <summary>
        /// All four input fields are replaced together, so no part of an older event is left
        /// behind.
        /// </summary>
        private void DeserializeCombinedInputAndSetInputFields()
        {
            CombinedInput combinedInput = XmlSerializerHelper.Deserialize<CombinedInput>(SerializedInput);
            Log.Info("Received action from UI: {@UiAction}", combinedInput);
            userAction = combinedInput.UserAction;
            modalUserAction = combinedInput.ModalUserAction;
            receiptAction = combinedInput.ReceiptAction;
            ActionGuid = combinedInput.ActionGuid;
        }

        /// <summary>
        /// Handles the non-modal part first and then the modal part of the same event. A modal
        /// press that is not a registered grid name is logged and ignored, unless it is an
        /// "ExecuteResult" reply.
        /// </summary>
        private void ProcessCommonInput()
        {
            // The price overlay lasts only until the next input.
            showPrices = false;

            ProcessNonModalAction();
            
            if (!string.IsNullOrEmpty(modalUserAction))
            {
                if (GridHelper.IsButtonExist(modalUserAction, out var buttons) || modalUserAction.StartsWith("ExecuteResult"))
                {
                    ProcessModalUserActionInput();
                }
                else
                {
                    Log.Warn($"Ввод не из данного модального экрана: {modalUserAction} \r\n Доступные кнопки: {string.Join(", ", buttons)}");
                }
            }
        }

        /// <summary>
        /// A receipt row action, any value except empty or "empty", takes the place of the button
        /// press. A button press is handled only when its name is a registered grid name for the
        /// current screen.
        /// </summary>
        private void ProcessNonModalAction()
        {
            if (!string.IsNullOrEmpty(receiptAction) && receiptAction != "empty")
            {
                SetActionAndState(new ProcessReceiptSelected().Process(ScreenName, grillMenuData, receiptAction));
            }
            else if (!string.IsNullOrEmpty(userAction))
            {
                if (GridHelper.IsButtonExist(userAction, out var buttons))
                {
                    ProcessCorrectUserActionInput();
                }
                else
                {
                    Log.Warn($"Ввод не из данного экрана: {userAction} \r\n Доступные кнопки: {string.Join(", ", buttons)}");
                    ComponentState = States.WaitForViewUpdateOrUserAction;
                }
            }
        }

        /// <summary>
        /// Routes a modal press to the first open special modal in a fixed order. If none is open,
        /// error, confirm and external process results are handled, and everything else goes to
        /// ProcessModalInput.
        /// </summary>
        private void ProcessModalUserActionInput()
        {
            if (sauceModal != null)
            {
                SetActionAndState(new ProcessSauceModalInput().Process(modalUserAction, ref sauceModal, InternalViewUpdate));
            }
            else if (promoModal != null)
            {
                SetActionAndState(new ProcessPromoModalInput().Process(modalUserAction, ref promoModal, InternalViewUpdate));
            }
            else if (chooseItem != null)
            {
                SetActionAndState(new ProcessChooseItemInput().Process(modalUserAction, ref chooseItem, InternalViewUpdate));
            }
            else if (chooseCombo != null)
            {
                SetActionAndState(new ProcessChooseComboInput().Process(modalUserAction, ref chooseCombo));
            }
            else if (chooseOrderOrigin != null)
            {
                SetActionAndState(new ProcessChooseOrderOriginInput().Process(modalUserAction, ref chooseOrderOrigin));
            }
            else if (chooseNonFiscalPayment != null)
            {
                SetActionAndState(new ProcessChooseNonFiscalPayment().Process(modalUserAction, ref chooseNonFiscalPayment));
            }
            else if (windowState == WindowState.Error)
            {
                SetActionAndState(new ProcessErrorInput().Process(modalUserAction, IsDeliveryMode, DeliveryInfo, SetWindowState, InternalViewUpdate));
            }
            else if(windowState == WindowState.Confirm)
            {
                SetActionAndSendToController(modalUserAction);
            }
            else if (windowState == WindowState.WaitForExternalProcess && modalUserAction.StartsWith("ExecuteResult"))
            {
                SetActionAndSendToController(modalUserAction);
            }
            else
            {
                ProcessModalInput(modalUserAction);
            }
        }

        private void SetWindowState(WindowState windowState)
        {
            WindowState = windowState;
        }

        /// <summary>
        /// Keyboard keys come first on every screen. Multiplier buttons come next, then the handler
        /// for the current window state. A press that no rule matches is logged and leaves the
        /// component idle.
        /// </summary>
        private void ProcessCorrectUserActionInput()
        {
            if (userAction.StartsWith("КЛВ") || WindowState == WindowState.Keyboard)
            {
                ProcessKeyboardInputs(userAction);
                return;
            }

            if (CheckAction.IsMultiplierButtons(userAction))
            {
                SetActionAndSendToController(userAction);
                return;
            }

            if (WindowState == WindowState.Tender)
            {
                ProcessTenderInputs(userAction);
                return;
            }

            if (WindowState == WindowState.Products)
            {
                ProcessProductInputs(userAction);
                return;
            }

            if (WindowState == WindowState.Function)
            {
                ProcessFunctionInputs(userAction);
                return;
            }

            // For the remaining states, commands that pass through unchanged are sent before any
            // state-specific handling.
            if (CheckAction.IsActionToSendToControllerUnchanged(userAction))
            {
                SetActionAndSendToController(userAction);
                return;
            }

            if (WindowState == WindowState.Description)
            {
                SetActionAndState(new ProcessDescriptionInputs().Process(userAction, loadedScreens, ScreenName, userAction));
                return;
            }

            if (WindowState == WindowState.GrillMenu)
            {
                ProcessGrillMenuInput(userAction);
                return;
            }

            if (windowState == WindowState.BlockedCheckout)
            {
                ProcessBlockedCheckoutInput(userAction);
                return;
            }

            if (windowState == WindowState.DriveThru)
            {
                SetActionAndState(new ProcessDriveThruInput().Process(userAction, ShowSpinner, driveThruTitles, ref driveThruTitle, Log));
                return;
            }

            if (windowState == WindowState.EmployeeTabNumber)
            {
                ProcessModalInput(userAction);
                return;
            }

            // On delivery number entry only the delivery cancel press is handled here. Other
            // presses are logged as not handled.
            if (windowState == WindowState.DeliveryOrderNumber && userAction == "ОтменаДоставки")
            {
               SetActionAndSendToController(userAction);
               return;
            }
            
            if (windowState == WindowState.ExpiredKitchenOrders)
            {
                SetActionAndSendToController(userAction);
                return;
            }

            Log.Warn("Ввод не обработан в состоянии: {0}", WindowState);
            ComponentState = States.WaitForViewUpdateOrUserAction;
        }

        /// <summary>
        /// Applies an optional processor result. A null result, a null state or a blank command
        /// leaves the current value as it is.
        /// </summary>
        private void SetActionAndState(ActionAndState actionAndState)
        {
            if (actionAndState != null)
            {
                if (actionAndState.ComponentState != null)
                {
                    ComponentState = actionAndState.ComponentState.Value;
                }

                if (!string.IsNullOrWhiteSpace(actionAndState.ControllerUserAction))
                {
                    ControllerUserAction = actionAndState.ControllerUserAction;
                }
            }
        }

        /// <summary>
        /// Same as SetActionAndState, but also copies the processor's redraw decision. A null
        /// result leaves the caller's flag unchanged.
        /// </summary>
        private void SetActionStateAndUpdateFlag(ActionAndState actionAndState, ref bool updateFlag)
        {
            if (actionAndState != null)
            {
                if (actionAndState.ComponentState != null)
                {
                    ComponentState = actionAndState.ComponentState.Value;
                }

                if (!string.IsNullOrWhiteSpace(actionAndState.ControllerUserAction))
                {
                    ControllerUserAction = actionAndState.ControllerUserAction;
                }

                updateFlag = actionAndState.IsViewUpdate;
            }
        }

        /// <summary>
        /// Queues "Init" and closes the sauce, promo, screen selection, choose-item and combo
        /// modals, so the next frame starts without them.
        /// </summary>
        private void SendInitAction()
        {
            SetActionAndSendToController("Init");

            // сбрасываем описания состояния
            promoModal = null;
            sauceModal = null;
            screenSelection = null;

            // Обнуляем выбор пункта из модального окна
            chooseItem = null;
            chooseCombo = null;
        }

        private void ProcessBlockedCheckoutInput(string userAction)
        {
            if (userAction == "РазблКассу")
            {
                // Moves to WindowState.UnBlockedCheckout before the controller replies.
                windowState = WindowState.UnBlockedCheckout;
                // The press is still forwarded so that the controller can ask for the unlock code.
                SetActionAndSendToController(userAction);
            }
        }

        /// <summary>
        /// A queued command is released only when no built frame is waiting.
        /// </summary>
        public bool OutputControllerUserActionCondition()
        {
            return ComponentState == States.SendUserActionToController && string.IsNullOrEmpty(SerializedAction);
        }

        /// <summary>
        /// Runs after the command has gone to the controller. It clears the tender entry and
        /// returns to idle.
        /// </summary>
        public void OutputControllerUserActionAction()
        {
            Log.Trace("ViewComponent:OutputControllerUserActionMessage message sent.");
            new ProcessTenderInputButton().ClearTenderValue(ref tenderValue, ref tenderMultiplier);
            ComponentState = States.WaitForViewUpdateOrUserAction;
        }

        /// <summary>
        /// Shows a spinner frame at once. The flag is cleared inside that render.
        /// </summary>
        private void ShowSpinner()
        {
            ShowSpinnerModal = true;
            InternalViewUpdate();
        }

        public bool OutputActionCondition()
        {
            return !string.IsNullOrEmpty(SerializedAction);
        }

        /// <summary>
        /// Clearing SerializedAction after handing it on reopens the update, input and command
        /// conditions.
        /// </summary>
        public void OutputActionAction()
        {
            Log.Info("Screen handed on to the screen mailbox: {0}", SerializedAction);
            SerializedAction = string.Empty;
        }

        /// <summary>
        /// Every command queued here also clears the chosen portion, so a size applies to one press
        /// at most.
        /// </summary>
        private void SetActionAndSendToController(string actionToController)
        {
            ControllerUserAction = actionToController;
            ComponentState = States.SendUserActionToController;
            sizePortion = string.Empty;
        }
    }
}
