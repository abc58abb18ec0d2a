/*
 * Runs the point-of-sale controller as a state machine. ComponentState decides which Condition
 * methods return true, and each Action method moves the state on: StartInputReceiver, then
 * StartInitModel, then WaitForInitModel, after which InitPos fills terminal, product and stop-list
 * data from the GetInitialData result. User actions and notifications build command text in
 * Function and set CallModel or CallModelAfterViewUpdate. OutputCallModelAction then waits in
 * WaitForCallResult, and the result is handled through Window. Navigation uses three parallel
 * stacks (screen name, window state, error text): the Show* and ChangeScreen methods push onto
 * them and ShowPreviousScreen pops them. The last loaded order and its revision are kept for
 * rollback and for dropping stale updates.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ComponentBase;
using Entities.DirtyModels;
using Entities.Enums;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentContracts.Dto.CafeSession;
using InterComponentContracts.Dto.Combo;
using InterComponentContracts.Dto.Kitchen;
using InterComponentContracts.Dto.Order;
using InterComponentContracts.Enums;
using InterComponentContracts.Models;
using NLog;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Configuration;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using BusinessLogicComponent.Controller;
using BusinessLogicComponent.Controller.ControllerWindows;
using BusinessLogicComponent.Messages;
using Integration.AlfabankSBPPlugin;
using Newtonsoft.Json;
using Brarovo.Front.Api.TordeNo.Common.Dto;
using Brarovo.Front.Api.TordeNo.Common.Dto.OrderHistory;
using Brarovo.Front.Api.TordeNo.Common.Perfromance;
using Windows = Brarovo.Front.Api.TordeNo.Common.Windows;
using PaymentTypes = Brarovo.Front.Api.TordeNo.Common.Enums.PaymentTypes;

namespace BusinessLogicComponent
{
	/// <summary>
	/// Every message object built in the constructor receives this instance, so they all read and
	/// write the same public fields. Those fields carry data between the controller and the other
	/// components.
	/// </summary>
	public class BusinessLogicControllerComponent : Component
	{
		/// <summary>
		/// Backing field for ComponentState. Writes should go through the property so that each
		/// state change is traced in the log.
		/// </summary>
		private ControllerStates componentState;

		public Settings Settings;

		private readonly PerformanceActionLoggerWrapper perfActLog;

		private readonly IScreensProvider screensProvider;
		/// <summary>
		/// The codes XML read by ReadConfigurationData. The same element is handed to
		/// ScreensContentClient and ComboSteps, so reloading it means creating both again, as
		/// ReadConfigurationData does.
		/// </summary>
		public XElement LoadedCodes;
		public bool OpenDayFr;
		public bool CloseDayFr;
		public bool UnregisterCashier;
		public bool GetCashierInfo;
		public bool EditingError;
		/// <summary>
		/// Result of the last OrderNew.Load in ProcessOrderLoad. ViewUpdateAction and
		/// ProcessOrderLoad replay GoSubTotalIfNoErrors only while this is true.
		/// </summary>
		private bool noErrors;
		public bool ConfirmOrderList;
		public bool SkipCar;
		public bool IsAutoOrdersGetAttempt;

		/// <summary>
		/// The user action that is waiting for manager approval. AuthManager and
		/// CheckManagerPermissionsForAction set it before the ManagerApprove screen opens;
		/// ProcessAuthResult moves it back into ControllerUserAction on success and clears it on
		/// failure.
		/// </summary>
		public string ActionWithManagerPermissions;

		/// <summary>
		/// Set by ViewUpdateAction when the post-restore manager prompt is shown, and cleared by
		/// ProcessAuthResult after a successful approval.
		/// </summary>
		public bool NeedManagerAuthAfterRestorePos;

		/// <summary>
		/// Set by ShowRestoredOrder for write-off, refund and non-fiscal orders. ViewUpdateAction
		/// reads it once and resets it while switching to the confirmation prompt. While it is
		/// true, ShowRestoredOrder also skips DeleteOrderIfEmpty.
		/// </summary>
		public bool IsManagerAuthPromptShown;
		public bool TimeRecorder;
		public bool TimeRecorderUpdateEmployees;
		public bool TimeRecorderCountAttendances;
		/// <summary>
		/// Filled from the manager-auth buttons XML. NeedConfirmation matches entries as substrings
		/// of the action text, not as whole actions.
		/// </summary>
		private List<string> buttonsWithManagerAuth;

		/// <summary>
		/// Holds a DeleteProduct or ChangeSize action while the promo-cancel confirmation is open,
		/// so that the action can be run after the user confirms.
		/// </summary>
		public string RemoveProductUserActionCommand;

		/// <summary>
		/// An action to replay automatically once the view has updated and the last load had no
		/// errors. ShowSauceError sets it to the total action the user pressed.
		/// </summary>
		public string GoSubTotalIfNoErrors;

		/// <summary>
		/// The total number of unprocess-payment attempts. It is shown beside
		/// UnprocessPaymentAttempt, which starts at 1, so the first message reads as attempt 1 of
		/// 5.
		/// </summary>
		public const int UnprocessPaymentRetryCount = 5;

        public readonly NLog.ILogger Log = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// These three lists always grow and shrink together, one entry per saved screen.
		/// ChangeScreen, ShowError, ShowMessage and ChangeToPreloaderBeforeCallModel push to all
		/// three when saveState is set, and ShowPreviousScreen removes from all three. Keep them
		/// the same length or the restored name, state and error will belong to different screens.
		/// </summary>
		public List<string> ScreenNames = new List<string>();
		public List<WindowState> ScreenStates = new List<WindowState>();
		public List<string> ScreenErrors = new List<string>();

		public string DefaultScreen = string.Empty;
		public OrderNew OrderNew;
		public Reports Reports;

		public string ConfirmMsg;
		public string ErrorMsg;
		public string PinCodeMsg;
		public bool HideInputString;
		/// <summary>
		/// The 1-based unprocess-payment attempt counter. ShowRestoredOrder and InitPos reset it to
		/// 1.
		/// </summary>
		public int UnprocessPaymentAttempt { get; set; } = 1;
		public string PaymentWait = string.Empty;
		public string PaymentRetryCommand = string.Empty;
		public string FiscalizationRetryCommand = string.Empty;
		public string DeleteRetryCommand = string.Empty;
		public string SerializedTerminalData = string.Empty;
		
		public string NotificationType { get; set; } = string.Empty;
		public string NotificationContent { get; set; } = string.Empty;
		public string Screen { get; set; } = string.Empty;
		public string AdditionalScreen = string.Empty;
		public string ComboPossibleCommand = string.Empty;
		public string ChooseNames = string.Empty;
		public string ChooseItemStr = string.Empty;

		public string ChooseComboData = string.Empty;

		public WindowAuth WindowAuth;

		public WindowCashierNumber WindowCashierNumber;

		/// <summary>
		/// Filled by OrderNew.GetSauceOrModificators after each load or selection change, and
		/// emptied by FinishOrder.
		/// </summary>
		public List<string> ModificatorsDto;

		public List<string> PromoDto;
		public string ControllerUserAction = string.Empty;
		public Guid ActionGuid = Guid.Empty;
		public string ManagerId = string.Empty;
		public string ManagerCode = string.Empty;
		public string CashierBadgeId = string.Empty;
		public string StornoOrders;
		public string StornoOrderNum = string.Empty;
		public BumpTerminalDto ActiveBumpTerminal;
		public BumpTerminalDto[] BumpTerminals = Array.Empty<BumpTerminalDto>();
		public string PointsOfSale;
		public string PrintChequeOrders;
		public string PrintChequeOrderNum = string.Empty;
		public DriveThruScreen DriveThruScreen;
		public ExpiredKitchenOrderDto[] ExpiredKitchenOrders { get; set; } = Array.Empty<ExpiredKitchenOrderDto>();
		
		public OrderMaxQuantityWorker OrderMaxQuantityWorker;

		private readonly IOrderPositionsFactory orderPositionsFactory;

		public OrderMaxPriceWorker OrderMaxPriceWorker;

		public OrderDeletionQuantityWorker OrderDeletionQuantityWorker;

		/// <summary>
		/// Command text for the model component. Several steps append to it with +=, so code that
		/// starts a new command sequence clears it first. OutputCallModelAction copies it to
		/// PreviousFunction and then empties it.
		/// </summary>
		public string Function = string.Empty;
		/// <summary>
		/// A command sequence held back until a deletion is approved. ProcessDeletionAuthResult
		/// either sends it or drops it.
		/// </summary>
		public string BeforeAuthFunction = string.Empty;
		/// <summary>
		/// The command text that was last handed to the model. The "Init" action checks it, so that
		/// a reinitialisation is not started after GetLastOrder or an UnprocessPayment command.
		/// </summary>
		public string PreviousFunction = string.Empty;
		public string CallResult = string.Empty;
		public bool RepeatEnteringOutsourceDiscountMode;
		public bool RepeatDeliveryMode;
		/// <summary>
		/// The main order that a multi-order attaches to. An empty guid means none has been found
		/// yet, which makes "МультиЗакОфОн" ask the terminal to look one up first. The constructor
		/// sets the number to -1.
		/// </summary>
		private string lastOrderGuid;
		private int lastOrderNumber;
		public bool MultiOrder;
		public bool WaitForOrderCreation;

		public bool AutoShiftDayFr;
		public string BeforeAutoShiftDayFunction;

		public bool IsEmployeeFoodModeExitAfterEditSession;

		public string AllowedStopListCombosList = string.Empty;

		public string AllowedStornoCombosList = string.Empty;

		public Dictionary<PriceCategory, string> AllowedPriceCategoriesCombosLists = new Dictionary<PriceCategory, string>();
		public string AdditionalStopProductsList = string.Empty;

		public readonly StopListService StopListService;

		public PhotoServiceCircuitBreaker PhotoServiceCircuitBreaker;

		public string LocatorNum = string.Empty;

		public string ReportText = string.Empty;

		public PastOrderDto[] PastOrders = Array.Empty<PastOrderDto>();

		public string AutoTransferOrderFunctionForRetry = string.Empty;

		/// <summary>
		/// The first combo timer tick is skipped, so GetAvailableCombo is only requested from the
		/// second tick on.
		/// </summary>
		private bool isFirstComboTick = true;

		public ProductsAndCombos ProductsAndCombos;
		public AutoCombos AutoCombos;

		public Advices Advices;
		public ConfigUpdater ConfigUpdater;
		public WindowBase Window;
		/// <summary>
		/// True from OutputStartInputReceiverAction until InitPos handles a GetInitialData result.
		/// While it is true, InputComboTimerCondition stays false, so no combo request can
		/// interrupt startup.
		/// </summary>
		private bool InitializationNeed;
		public DateTime LastScreenChangeTime;
		public bool NeedReloadConfigurationData;

		public string AuthState;

		public string AuthField;

		/// <summary>
		/// -1 means no multiplier is active. ChangeScreen resets it for any state other than
		/// Products or ManagerApprove; ShowError and ResetScreens reset it always.
		/// </summary>
		public int Multiplier { get; set; } = -1;

		public int GrillMultiplier { get; set; } = -1;

		public string ChooseNonFiscalPaymentData { get; set; } = string.Empty;

		public readonly DtRunnerButtonState DtRunnerButtonState;

		public readonly WorkingTimestampService WorkingTimestampService;

		private readonly AlfabankSBPPluginClient sbpClient;

		public readonly MultipleKitchenService MultipleKitchenService;

		public ScreensContentClient ScreensContentClient;
		
		public ComboSteps ComboSteps;

		public string ProductInfoText;

		public byte[] ProductInfoImage;

		public AdviceService AdviceService;

		/// <summary>
		/// Maps an exact action key to an ordered list of rules. IsValid stops at the first rule
		/// that fails and runs only that rule's failure action.
		/// </summary>
		private readonly Dictionary<string, List<ValidationRule>> validationMethods = new Dictionary<string, List<ValidationRule>>();

		/// <summary>
		/// Every assignment goes through this setter, so the trace log records each transition of
		/// the controller state machine.
		/// </summary>
		public ControllerStates ComponentState
		{
			get => componentState;
			set
			{
				Log.Trace("New component state: {@ComponentState}", value);
				componentState = value;
			}
		}

		public CashTerminalData CashTerminalData { get; private set; }
		public bool NeedUnprocessPaymentBeforeOpenOrder { get; set; }
		public bool NeedForceCloseAfterOnClickOk { get; set; }
		public bool NeedReturnToEditAfterCancelLoyalty { get; set; }
		public bool NeedReturnToListAfterCancelLoyalty { get; set; }
		public bool NeedReturnToPrepareSalesAfterCancelLoyalty { get; set; }
		public bool NeedReturnToDriveThruAfterCancelLoyalty { get; set; }
		public OrderDto NotificationOrderData { get; set; }
		public bool ScreenWaiting { get; private set; }
		public WindowState WindowState { get; set; }
		public bool IsPosTopmost { get; set; }
		public List<string> WriteOffPaymentTypes { get; set; }
		public string WriteOffPaymentTypeSelected { get; set; }
		public bool StornoProductIsWriteoff { get; set; }

		public EmployeeTabNumberResult EmployeeTabNumberData { get; set; }

		public MobileOrdersService MobileOrdersService { get; private set; }

		public bool IsAutoShiftDayFrMode { get; set; }
		public CashWorkingModes CashWorkingMode { get; set; }

        /// <summary>
        /// All the mode flags below read the single CashWorkingMode value, so at most one of them
        /// can be true at any time.
        /// </summary>
        public bool IsDeliveryMode => CashWorkingMode == CashWorkingModes.Delivery;

        public bool IsWriteOffMode => CashWorkingMode == CashWorkingModes.WriteOff;

        public bool IsNonFiscalPaymentMode => CashWorkingMode == CashWorkingModes.NonFiscalPayment;

        public bool IsEmployeeFoodMode => CashWorkingMode == CashWorkingModes.EmployeeFood;

        public bool IsRefundByProductMode => CashWorkingMode == CashWorkingModes.Refund;

        public string BumpLoadStatusSerialized { get; internal set; }

        public string TenderWindowTitle { get; set; }
        public bool NeedRetryPrintNonFiscalReceipt { get; set; }

        public bool ShowCode { get; set; }

		/// <summary>
		/// Order matters in this constructor. ProductsAndCombos must exist before StopListService,
		/// AutoCombos and Advices, because each of them receives it. MobileOrdersService must exist
		/// before WindowAny. OrderNew and Reports are not created here; InitPos creates them, so
		/// they are null until the first GetInitialData result has been handled.
		/// </summary>
		public BusinessLogicControllerComponent(Settings settings, PerformanceActionLoggerWrapper perfActLog, IScreensProvider screensProvider)
		{
			Settings = settings;
			this.perfActLog = perfActLog;
			this.screensProvider = screensProvider;

			// The DT runner button state is built with the rebalancing response timeout from
			// settings. InputTickerAction unblocks the button once that timeout has expired.
			DtRunnerButtonState = new DtRunnerButtonState(settings.DTRunner.RebalancingCompleteMaxResponseTimeOut);
			WorkingTimestampService = new WorkingTimestampService();
			orderPositionsFactory = new OrderPositionsFactory(settings);
			OrderMaxQuantityWorker = new OrderMaxQuantityWorker(settings, orderPositionsFactory);
			OrderMaxPriceWorker = new OrderMaxPriceWorker(settings);
			OrderDeletionQuantityWorker = new OrderDeletionQuantityWorker(settings);
			MobileOrdersService = new MobileOrdersService(this);

			CashTerminalData = new CashTerminalData();

			InputPluginDataMessage inputPluginDataMessage = new InputPluginDataMessage(this);
			Messages.Add(inputPluginDataMessage);

			OutputViewUpdateMessage outputViewUpdateMessage = new OutputViewUpdateMessage(this);
			Messages.Add(outputViewUpdateMessage);

			InputControllerNotificationMessage inputControllerNotificationMessage = new InputControllerNotificationMessage(this);
			Messages.Add(inputControllerNotificationMessage);

			InputControllerUserActionMessage inputControllerUserActionMessage = new InputControllerUserActionMessage(this);
			Messages.Add(inputControllerUserActionMessage);

			OutputCallModelMessage outputCallModelMessage = new OutputCallModelMessage(this);
			Messages.Add(outputCallModelMessage);

			InputCallResultMessage inputCallResultMessage = new InputCallResultMessage(this);
			Messages.Add(inputCallResultMessage);

			InputComboTimerMessage comboMessage = new InputComboTimerMessage(this);
			Messages.Add(comboMessage);

			OutputStartInitModelMessage outputStartInitModelMessage = new OutputStartInitModelMessage(this);
			Messages.Add(outputStartInitModelMessage);

			this.ProductsAndCombos = new ProductsAndCombos(settings, Log);

			var stopListRestrictionProvider = new StopListRestrictionProvider(Log);
			this.StopListService = new StopListService(this.Log, new StopListItemFactory(38, settings.Size), settings, this.ProductsAndCombos, stopListRestrictionProvider.GetStopListRestriction());
			this.IsPosTopmost = settings.Common.AlwaysOnTop;

			InputTickerMessage inputTickerMessage = new InputTickerMessage(this);
			Messages.Add(inputTickerMessage);

			OutputStartInputReceiverMessage outputStartInputReceiverMessage = new OutputStartInputReceiverMessage(this);
			Messages.Add(outputStartInputReceiverMessage);

			ModificatorsDto = new List<string>();

			PromoDto = new List<string>();

			WriteOffPaymentTypes = new List<string>();

			DriveThruScreen = new DriveThruScreen();
			lastOrderGuid = string.Empty;
			lastOrderNumber = -1;
			WaitForOrderCreation = false;

			PhotoServiceCircuitBreaker = new PhotoServiceCircuitBreaker(settings.Common.PhotoServiceErrorTimeout);

			RepeatEnteringOutsourceDiscountMode = false;
			RepeatDeliveryMode = false;

			this.AutoCombos = new AutoCombos(settings, Log, this.ProductsAndCombos);

			Advices = new Advices(settings, ConfigurationHelper.GetCashierHintsFileFullPath(), Log, ProductsAndCombos);

			ConfigUpdater = new ConfigUpdater(Log);

			MultipleKitchenService = new MultipleKitchenService(Log, settings.PluginSettings.MultiKitchenEnabled);

			Window = new WindowAny(this, MobileOrdersService);

			InitializationNeed = false;

			LastScreenChangeTime = DateTime.Now;

			WindowAuth = new WindowAuth(this);
			WindowCashierNumber = new WindowCashierNumber(this);
			AuthState = string.Empty;
			AuthField = string.Empty;

			sbpClient = new AlfabankSBPPluginClient(settings.PluginLicenseModuleIdentifiers.AlfabankSBPPluginModuleId, Log);
			ProductInfoText = string.Empty;
			ProductInfoImage = null;

			TenderWindowTitle = string.Empty;

			this.AdviceService = new AdviceService(this);
		}

		/// <summary>
		/// ReadConfigurationData must run before any screen work because it creates
		/// ScreensContentClient and ComboSteps. Setting StartInputReceiver then starts the startup
		/// handshake.
		/// </summary>
		public override void InitComponent()
		{
			ReadConfigurationData();
			ComponentState = ControllerStates.StartInputReceiver;
			InitValidationRules();
		}

		/// <summary>
		/// The codes file is parsed again on every call. Its revision element is optional and is
		/// logged as null when absent. The screens content client and the combo steps are built
		/// again from the same screens and codes, and the manager-auth button list is deserialized
		/// from its own XML file.
		/// </summary>
		public void ReadConfigurationData()
		{
			var codesFile = new FileInfo(ConfigurationHelper.GetCodesFileFullPath());
			LoadedCodes = XElement.Load(codesFile.FullName);
			var revisionElement = LoadedCodes.Element("revision");
			Log.Info("File {@FilePath} readed. Size: {@FileInfoLength} bytes. Revision: {@Revision}", codesFile.FullName, codesFile.Length, revisionElement?.Value);

			var screens = this.screensProvider.GetScreens();
			this.ScreensContentClient = new ScreensContentClient(this.Log, screens, this.LoadedCodes);

			this.ComboSteps = new ComboSteps(screens, this.LoadedCodes);

			this.buttonsWithManagerAuth = XmlSerializerHelper.Deserialize<List<string>>(XElement.Load(ConfigurationHelper.GetManagerAuthButtonsFileFullPath()));
		}

		/// <summary>
		/// Step one of the startup handshake: this is true only in StartInputReceiver, the state
		/// set by InitComponent.
		/// </summary>
		public bool OutputStartInputReceiverCondition()
		{
			return ComponentState == ControllerStates.StartInputReceiver;
		}

		/// <summary>
		/// Raises InitializationNeed so the combo timer stays quiet, then advances to
		/// StartInitModel.
		/// </summary>
		public void OutputStartInputReceiverAction()
		{
			Log.Debug("Сообщение StartInputReceiverMessage отправлено в InputReceiverComponent.");
			InitializationNeed = true;
			ComponentState = ControllerStates.StartInitModel;
		}

		/// <summary>
		/// Step two of the handshake: true only in StartInitModel. The "Init" user action also
		/// returns the controller to this state.
		/// </summary>
		public bool OutputStartInitModelCondition()
		{
			return ComponentState == ControllerStates.StartInitModel;
		}

		/// <summary>
		/// Moves to WaitForInitModel, the state in which the plugin data reply is accepted.
		/// </summary>
		public void OutputStartInitModelAction()
		{
			Log.Debug("Сообщение StartInitModel послено в ModelComponent.");
			ComponentState = ControllerStates.WaitForInitModel;
		}

		/// <summary>
		/// The plugin data reply is accepted only while waiting in WaitForInitModel; in any other
		/// state it is not handled.
		/// </summary>
		public bool InputPluginDataCondition()
		{
			return ComponentState == ControllerStates.WaitForInitModel;
		}

		/// <summary>
		/// Rebuilds every allowed-combo list from the current products and stop list. The storno
		/// list comes first, from CheckCombos(true). Then each combo price category gets its own
		/// list, and the Default category gets a second pass with checkStopList set, which becomes
		/// AllowedStopListCombosList. After that come auto combos (only when the proposal setting
		/// is on) and advices. Callers run it after any product, combo or stop-list change.
		/// </summary>
		private void ProcessProductsAndCombos()
		{
			var checkComboService = new CheckComboService(this.Log, this.StopListService, this.Settings, this.ProductsAndCombos);
			checkComboService.CheckCombos(true, out this.AllowedStornoCombosList);

			this.AllowedPriceCategoriesCombosLists = new Dictionary<PriceCategory, string>();

			foreach (var priceCategory in PriceCategoryHelper.ComboPriceCats)
			{
				checkComboService.CheckCombos(false, out string list, priceCategory);
				this.AllowedPriceCategoriesCombosLists[priceCategory] = list;

				if (priceCategory == PriceCategory.Default)
				{
					checkComboService.CheckCombos(false, out list, priceCategory, checkStopList: true);
					this.AllowedStopListCombosList = list;
				}
			}

			if (Settings.Common.ComboAutoAssemblingProposalEnabled)
			{
				AutoCombos.ProcessCombos(this.ScreensContentClient);
			}

			Advices.ProcessCombos(DefaultScreen, this.ScreensContentClient);
		}

		/// <summary>
		/// Handles only a GetInitialData result. On Ok it copies the terminal fields, applies the
		/// product and stop-list data, and rebuilds the combo lists. Even if parsing throws, the
		/// exception is logged and the rest of the method still resets the screen stack, the mode
		/// and all per-order flags, and creates a fresh OrderNew and Reports.
		/// </summary>
		private void InitPos()
		{
			try
			{
				CommandResult commandResult = XmlSerializerHelper.Deserialize<CommandResult>(CallResult);
				if (commandResult.CommandName == "GetInitialData")
				{
					if (commandResult.CommandResultType == CommandResultTypes.Ok)
					{
						GetInitialDataCommandResult getInitialDataCommandResult = XmlSerializerHelper.Deserialize<GetInitialDataCommandResult>(commandResult.Value);
						CashTerminalData.CashierName = getInitialDataCommandResult.CashierName;
						CashTerminalData.IsCashierLogged = getInitialDataCommandResult.IsCashierLogged;
						CashTerminalData.CashNumber = getInitialDataCommandResult.CashNumber;
						CashTerminalData.CashRegisterStatus = getInitialDataCommandResult.CashRegisterStatus;
						CashTerminalData.CashType = getInitialDataCommandResult.CashType;
						CashTerminalData.IsConfigWithCashRegister = getInitialDataCommandResult.IsConfigWithCashRegister;
						CashTerminalData.BackupCashTerminalName = getInitialDataCommandResult.BackupCashTerminalName;
						CashTerminalData.RestaurantSectionName = getInitialDataCommandResult.RestaurantSectionName;
						CashTerminalData.HostRestaurantSections = getInitialDataCommandResult.HostRestaurantSections;
						CashTerminalData.IsKdsBalancerAvailable = getInitialDataCommandResult.IsKdsBalancerAvailable;
						// The bump terminal choice does not survive reinitialisation; ProcessBump
						// requires it to be chosen again.
						ActiveBumpTerminal = null;

						if (getInitialDataCommandResult.NeedConfigUpdate)
						{
							// Only marks that a config update is needed. ViewUpdateAction later
							// starts it through ConfigUpdater.CheckConfigUpdate.
							ConfigUpdater.SetNeedUpdate(ComponentState);
						}

						SerializedTerminalData = XmlSerializerHelper.Serialize(CashTerminalData);
						ProductsAndCombos.LoadNewProductWithComboData(getInitialDataCommandResult.ProductsAndCombosData);
						StopListService.ProcessStopList(getInitialDataCommandResult.StopList);
						DefaultScreen = Settings.Common.DefaultScreen;
						ProcessProductsAndCombos();
						AdditionalStopProducts(getInitialDataCommandResult.ProductsAndCombosData.Products);
						if (DriveThruScreen != null)
						{
							DriveThruScreen.notifiedCount = getInitialDataCommandResult.AutoOrderCount.ToString();
						}
						// WaitForOrderUpdate is left as it is so that ProcessOrderChanged can
						// release it; every other state goes to UpdateView.
						if (ComponentState != ControllerStates.WaitForOrderUpdate)
						{
							ComponentState = ControllerStates.UpdateView;
						}
					}
					// Cleared for any GetInitialData result, including an error result, which lets
					// the combo timer run again.
					InitializationNeed = false;
				}
			}
			catch (Exception e)
			{
				Log.Error(e);
			}
			// Runs whether or not the data loaded, so the terminal always ends on the default
			// screen in Normal mode with a new empty order.
			ResetScreens();
			((WindowAny)Window).SetState(DefaultScreen);
			ScreenWaiting = false;
			CashWorkingMode = CashWorkingModes.Normal;
			OrderNew = new OrderNew(this);
			Reports = new Reports(Settings);
			OpenDayFr = false;
			CloseDayFr = false;
			UnregisterCashier = false;
			GetCashierInfo = false;
			ConfirmOrderList = false;
			SkipCar = false;
			IsAutoOrdersGetAttempt = false;
			MultiOrder = false;
			RemoveProductUserActionCommand = string.Empty;
			NeedUnprocessPaymentBeforeOpenOrder = false;
			UnprocessPaymentAttempt = 1;
			NeedForceCloseAfterOnClickOk = false;
			NeedReturnToEditAfterCancelLoyalty = false;
			NeedReturnToListAfterCancelLoyalty = false;
			NeedReturnToPrepareSalesAfterCancelLoyalty = false;
			NeedRetryPrintNonFiscalReceipt = false;

			PaymentRetryCommand = string.Empty;
			DeleteRetryCommand = string.Empty;
			FiscalizationRetryCommand = string.Empty;

			AutoShiftDayFr = false;
			BeforeAutoShiftDayFunction = string.Empty;

			TenderWindowTitle = string.Empty;

			ChooseNonFiscalPaymentData = string.Empty;
		}

		/// <summary>
		/// After InitPos, a terminal that can sell asks for its last order ("GetLastOrder ") after
		/// the next view update. A terminal that cannot sell just redraws.
		/// </summary>
		public void InputPluginDataAction()
		{
			Log.Debug("Получено сообщение PluginData из ModelComponent.");
			InitPos();
			if (IsSalesAllowed())
			{
				this.Function = @"GetLastOrder ";
				ComponentState = ControllerStates.CallModelAfterViewUpdate;
			}
			else
			{
				ComponentState = ControllerStates.UpdateView;
			}
			Log.Trace("Состояние при завершении действия: {0}", ComponentState);
		}

		/// <summary>
		/// Requires a logged-in cashier and a register status of 1 (or no cash register in the
		/// configuration). For example, logged in with status 0 and a register configured gives
		/// false; logged in with no register configured gives true whatever the status is.
		/// </summary>
		public bool IsSalesAllowed()
		{
			if (CashTerminalData.IsCashierLogged)
			{
				return CashTerminalData.CashRegisterStatus == 1 || !CashTerminalData.IsConfigWithCashRegister;
			}
			return false;
		}

		/// <summary>
		/// The mirror of IsSalesAllowed: true only when no cashier is logged in and the same
		/// register condition holds.
		/// </summary>
		public bool IsLoginAllowed()
		{
			if (!CashTerminalData.IsCashierLogged)
			{
				return CashTerminalData.CashRegisterStatus == 1 || !CashTerminalData.IsConfigWithCashRegister;
			}
			return false;
		}

		/// <summary>
		/// Both UpdateView and CallModelAfterViewUpdate redraw the view first; the second one then
		/// goes on to call the model.
		/// </summary>
		public bool ViewUpdateCondition()
		{
			return ComponentState == ControllerStates.UpdateView || ComponentState == ControllerStates.CallModelAfterViewUpdate;
		}

		/// <summary>
		/// After a redraw, CallModelAfterViewUpdate becomes CallModel, so a preloader or wait
		/// screen is shown before the command is sent. Otherwise the controller goes back to
		/// waiting. Two follow-ups can run at that point: the post-restore manager prompt, and a
		/// replay of GoSubTotalIfNoErrors through InputControllerUserActionAction, which is cleared
		/// after it has run once.
		/// </summary>
		public void ViewUpdateAction()
		{
			Log.Debug("Сообщение ViewUpdate отправлено во ViewComponent.");
			this.perfActLog.LogActionGuid(this.ActionGuid, "BusinessLogicControllerComponent.ViewUpdateAction", nameof(ViewUpdateAction));
			if (ComponentState == ControllerStates.CallModelAfterViewUpdate)
			{
				ComponentState = ControllerStates.CallModel;
			}
			else
			{
				ComponentState = ControllerStates.WaitForNotificationOrUserAction;
				if (IsManagerAuthPromptShown)
				{
					IsManagerAuthPromptShown = false;
					NeedManagerAuthAfterRestorePos = true;
					ShowConfirmMessage(InternalMessage.ContinueOperationManagerAuthRequired);
				}

				if (!string.IsNullOrEmpty(GoSubTotalIfNoErrors) && noErrors)
				{
					ControllerUserAction = GoSubTotalIfNoErrors;
					this.InputControllerUserActionAction();
					GoSubTotalIfNoErrors = string.Empty;
				}
			}
			// Checked last, so a pending config update overrides whatever state was chosen above.
			// It switches to the WaitForUpdate window and queues StartConfigUpdate.
			if (ConfigUpdater.CheckConfigUpdate(ComponentState, OrderNew, Screen, ScreenNames))
			{
				ChangeScreen(string.Empty, WindowState.WaitForUpdate, true);
				Function = @"StartConfigUpdate ";
				ComponentState = ControllerStates.CallModelAfterViewUpdate;
			}
			Log.Trace("Состояние при завершении действия: {0}", ComponentState);
		}

		public bool InputControllerNotificationCondition()
		{
			return ComponentState == ControllerStates.WaitForNotificationOrUserAction || ComponentState == ControllerStates.WaitForOrderUpdate;
		}

		/// <summary>
		/// Keeps the selection, the order object, its serialized text and its revision.
		/// RestorePreviousOrder rolls back to this snapshot, and ProcessOrderChanged compares new
		/// updates against it.
		/// </summary>
		private void SaveOrder(OrderDto orderDto)
		{
			OrderNew.SavedNewSelected = OrderNew.NewSelected;
			OrderNew.SavedNewComboSelected = OrderNew.NewComboSelected;
			OrderNew.SavedOrder = orderDto;
			// Kept with an empty Revision: CommandAddPromoProducts writes the saved revision into it.
			OrderNew.SavedOrderString = orderDto.Serialize().Replace($"<Revision>{orderDto.Revision}<", "<Revision><");
			OrderNew.SavedRevisionNumber = orderDto.Revision;
		}

		/// <summary>
		/// Only puts the saved selection back and returns the saved order. The caller must pass
		/// that order to ProcessOrderLoad to rebuild the receipt.
		/// </summary>
		public OrderDto RestorePreviousOrder()
		{
			OrderNew.NewSelected = OrderNew.SavedNewSelected;
			OrderNew.NewComboSelected = OrderNew.SavedNewComboSelected;
			return OrderNew.SavedOrder;
		}

		/// <summary>
		/// Called before a deletion is sent for manager approval. It stores the current cursor so
		/// that a rejected approval can put it back through RestorePreviousOrder.
		/// </summary>
		private void SaveSelectOrderProduct()
		{
			OrderNew.SavedNewSelected = OrderNew.Selected;
			OrderNew.SavedNewComboSelected = OrderNew.ComboSelected;
		}

		/// <summary>
		/// Applies the pending selection, recounts payments, and loads the order. OrderNew.Load may
		/// return a follow-up command in Function. With no command, the state becomes UpdateView,
		/// and a Finished order is closed through FinishOrder. With a command, the state becomes
		/// CallModel, unless the action was "AddLocator", in which case the command is dropped. A
		/// null order is ignored.
		/// </summary>
		public void ProcessOrderLoad(OrderDto orderDto, bool reloadPromo = false)
		{
			if (orderDto != null)
			{
				Log.Debug("Select is {@Selected}", OrderNew.Selected);
				Log.Debug("NewSelect is {@NewSelected}", OrderNew.NewSelected);
				Log.Debug("ComboSelect is {@ComboSelected}", OrderNew.ComboSelected);
				Log.Debug("NewComboSelect is {@NewComboSelected}", OrderNew.NewComboSelected);

				OrderNew.Selected = OrderNew.NewSelected;
				OrderNew.ComboSelected = OrderNew.NewComboSelected;
				ProcessOrderPayments(orderDto.UnFiscalizedPayments, orderDto.FiscalizedLocallyPayments);
				// The commandAllowed argument is true only in the waiting and UpdateView states.
				// It is false when a reload happens while a call result is being handled.
				noErrors = OrderNew.Load(ProductsAndCombos, orderDto, reloadPromo, (ComponentState == ControllerStates.WaitForNotificationOrUserAction || ComponentState == ControllerStates.WaitForOrderUpdate || ComponentState == ControllerStates.UpdateView), ref ChooseItemStr, ref AdditionalScreen, out string orderMessage, out Function);
				SetTenderWindowTitle();
				if (string.IsNullOrEmpty(Function))
				{
					if (!string.IsNullOrEmpty(ChooseItemStr))
					{
						ComponentState = ControllerStates.UpdateView;
					}
					else if (!string.IsNullOrEmpty(GoSubTotalIfNoErrors) && noErrors)
					{
						ComponentState = ControllerStates.UpdateView;
					}
					else
					{
						if (OrderNew.State == OrderState.Sales)
						{
							OrderNew.GetSauceOrModificators(out string addScreen, out ChooseNames, out ModificatorsDto, out PromoDto);
							// The additional screen is replaced in every case except one: when the
							// new value is "БезМодификатор" and the current one is
							// "ДопМодификатор", the current one is kept.
							if (addScreen != "БезМодификатор" || AdditionalScreen != "ДопМодификатор")
							{
								AdditionalScreen = addScreen;
							}
						}
						else
						{
							AdditionalScreen = string.Empty;
							if (OrderNew.State == OrderState.Finished)
							{
								FinishOrder();
							}
						}
						ComponentState = ControllerStates.UpdateView;
					}
				}
				else
				{
					// If Load produced both a message and a command, the error is shown and the
					// command is still sent in the same pass.
					if (!string.IsNullOrEmpty(orderMessage) && !string.IsNullOrEmpty(Function))
					{
						ShowError(orderMessage);
						ComponentState = ControllerStates.CallModel;
					}
					else if (ControllerUserAction == "AddLocator")
					{
						Function = string.Empty;
						ComponentState = ControllerStates.UpdateView;
					}
					else
					{
						ComponentState = ControllerStates.CallModel;
					}
				}
			}
		}

		/// <summary>
		/// Because &amp;&amp; binds tighter than ||, the title is refreshed when loyalty points are
		/// enabled and either of two cases holds: screen "ЭкранПередачи" in the Function window, or
		/// the Tender window for any action except "ЛояльностьОтменитьСписание".
		/// </summary>
		private void SetTenderWindowTitle()
		{
			var loyaltyPointsEnabled = Settings.Common.LoyaltyPointsEnabled;
			var userActionIsNotCancelReturnPointsWhileWriteOff = ControllerUserAction != "ЛояльностьОтменитьСписание";
			var screenIsDeliveryConfirm = Screen == "ЭкранПередачи";
			var windowStateConfirm = WindowState == WindowState.Function;
			var windowStateCash = WindowState == WindowState.Tender;
			if (loyaltyPointsEnabled && (screenIsDeliveryConfirm && windowStateConfirm || windowStateCash && userActionIsNotCancelReturnPointsWhileWriteOff))
			{
				TenderWindowTitle = OrderNew.GetTenderWindowTitle();
			}
		}

		/// <summary>
		/// Accepts only updates for the current order number. Unless force is set, it drops updates
		/// older than the saved revision and updates equal to the saved order. For example, with
		/// saved revision 7, an update at revision 6 is dropped, and an update at revision 8 that
		/// equals the saved order is dropped too. A new revision is loaded, saved, and may queue
		/// printing.
		/// </summary>
		public void ProcessOrderChanged(OrderDto newOrderDto, bool force = false)
		{
			if (newOrderDto != null && newOrderDto.OrderNumber == OrderNew.InternalOrder.OrderNum)
			{
				var revision = newOrderDto.Revision;

				// WaitForOrderUpdate is released before the revision checks, so a stale update
				// still unblocks the controller.
				if (ComponentState == ControllerStates.WaitForOrderUpdate)
				{
					ComponentState = ControllerStates.UpdateView;
				}

				if (revision < OrderNew.SavedRevisionNumber && !force)
				{
					Log.Info("Игнорируем обновление с более старой ревизией: текущая ревизия - {0}, ревизия обновления - {1}", OrderNew.SavedRevisionNumber, revision);
					return;
				}

				if (newOrderDto.Equals(OrderNew.SavedOrder) && !force)
				{
					Log.Info(
						"Игнорируем изменения заказа с более новой ревизией, если они совпадают по содержанию с предыдущей: текущая ревизия. {0}, ревизия обновления - {1}",
						OrderNew.SavedRevisionNumber,
						revision);
					return;
				}

				Log.Info("Обрабатываем новую ревизию заказа: текущая ревизия - {0}, ревизия обновления - {1}", OrderNew.SavedRevisionNumber, revision);
				
				ProcessOrderLoad(newOrderDto, false);
				SaveOrder(newOrderDto);
				// A creation deferred elsewhere runs only after the new order's data has been
				// loaded and saved.
				if (WaitForOrderCreation)
				{
					WaitForOrderCreation = false;
					CreateOrderAction();
				}

				// Printing is queued only when loading produced no command of its own. It runs
				// after the next view update.
				if (string.IsNullOrEmpty(Function))
				{
					if (OrderNew.IsPrintNeed())
					{
						Function = OrderNew.Print(out _);
						if (!string.IsNullOrEmpty(Function))
						{
							ComponentState = ControllerStates.CallModelAfterViewUpdate;
						}
					}
				}
			}
			else
			{
				Log.Warn("Игнорируем обновление от другого заказа: текущий заказ - {0}, номер заказа обновления - {1}",
					OrderNew.InternalOrder.OrderNum,
					newOrderDto?.OrderNumber);
			}
		}

		/// <summary>
		/// Updates only the register status and the serialized copy of the terminal data that the
		/// view shows.
		/// </summary>
		private void ProcessCashRegisterSessionStatusChanged()
		{
			var cashRegisterSessionState = XmlSerializerHelper.Deserialize<CashRegisterSessionStateDto>(NotificationContent);

			CashTerminalData.CashRegisterStatus = cashRegisterSessionState.SessionState;
			SerializedTerminalData = XmlSerializerHelper.Serialize(CashTerminalData);
			if (ComponentState != ControllerStates.WaitForOrderUpdate)
			{
				ComponentState = ControllerStates.UpdateView;
			}
		}

		/// <summary>
		/// Stores the new count as text and flags that it changed for the drive-thru screen.
		/// </summary>
		private void ProcessOrdersCountChanged()
		{
			DriveThruScreen.notifiedCount = NotificationContent;
			DriveThruScreen.countChanged = true;
			if (ComponentState != ControllerStates.WaitForOrderUpdate)
			{
				ComponentState = ControllerStates.UpdateView;
			}
		}

		/// <summary>
		/// Reacts only in the ManagerApprove window when card OPOS authorization is configured.
		/// Both tracks must be longer than four characters; their first four characters become the
		/// two arguments of CheckManagerPermissions.
		/// </summary>
		private void ProcessMsrCardDataReaded()
		{
			if (WindowState == WindowState.ManagerApprove
			    && Settings.ManagerAuthorization.ManagerAuthorizationMethod == AuthorizationTypes.CardOposMode)
			{
				var cardData = XmlSerializerHelper.Deserialize<MsrEventData>(NotificationContent);
				if (cardData.TrackDataString1?.Length > 4 && cardData.TrackDataString2?.Length > 4)
				{
					string firstCode = cardData.TrackDataString1.Substring(0, 4);
					string secondCode = cardData.TrackDataString2.Substring(0, 4);
					Function = @"CheckManagerPermissions " + firstCode + " " + secondCode;
					ComponentState = ControllerStates.CallModel;
				}
			}
		}

		/// <summary>
		/// Applies the new stop list and rebuilds the combo lists and the extra stopped products.
		/// The mobile order lines are redrawn when a mobile order window is open. An order that is
		/// still in Sales is reloaded from its saved snapshot so that its lines reflect the new
		/// availability.
		/// </summary>
		private void ProcessStopListProductsRemainingAmountsChanged()
		{
			var stopListDto = XmlSerializerHelper.Deserialize<List<StoppedProductAndSizeDto>>(NotificationContent);
			StopListService.ProcessStopList(stopListDto);
			ProcessProductsAndCombos();
			AdditionalStopProducts(this.ProductsAndCombos.Products);
			if (WindowState == WindowState.MobileOrder || WindowState == WindowState.CancelledMobileOrder)
			{
				MobileOrdersService.MobileOrderToReceiptLines();
			}

			if (OrderNew != null && OrderNew.State == OrderState.Sales)
			{
				ProcessOrderLoad(RestorePreviousOrder(), false);
			}
			if (ComponentState != ControllerStates.WaitForOrderUpdate)
			{
				ComponentState = ControllerStates.UpdateView;
			}
		}

		/// <summary>
		/// Loads the changed products and applies the current stop list to them again. This keeps
		/// stopped-but-available items marked after the product data has been replaced.
		/// </summary>
		private void ProcessProductChanged()
		{
			var productsAndCombosData = XmlSerializerHelper.Deserialize<ProductsWithCombosData>(NotificationContent);
			ProductsAndCombos.LoadNewProductWithComboData(productsAndCombosData);
			StopListService.ProcessStopList(StopListService.StoppedButAvailableProducts);
			ProcessProductsAndCombos();
			AdditionalStopProducts(productsAndCombosData.Products);
			if (ComponentState != ControllerStates.WaitForOrderUpdate)
			{
				ComponentState = ControllerStates.UpdateView;
			}
		}

		/// <summary>
		/// ConfigUpdater decides the resulting state from the current one.
		/// </summary>
		private void ProcessConfigUpdate()
		{
			Log.Debug("Processing {@NotifyName} notification was started... ", NotificationNames.ConfigUpdate);
			this.ComponentState = ConfigUpdater.SetNeedUpdate(this.ComponentState);
		}
		
		/// <summary>
		/// Unblocks the DT runner button and redraws only if it was blocked; otherwise the
		/// notification has no effect.
		/// </summary>
		private void ProcessDtRunnerRebalancingCompletedNotification()
		{
			if (this.DtRunnerButtonState.IsButtonBlocked)
			{
				this.DtRunnerButtonState.UnblockButton();
				ComponentState = ControllerStates.UpdateView;
				Log.Info("{@NotifyName} need update view.", NotificationNames.DtRunnerRebalancingCompleted);
			}
		}

		/// <summary>
		/// Dispatches on NotificationType, which is set before InputControllerNotificationAction
		/// runs. An unknown type is logged and changes nothing.
		/// </summary>
		private void ProcessPosNotifications()
		{
			switch (NotificationType)
			{
				case "OrderChanged":
					ProcessOrderChanged(NotificationOrderData, false);
					break;
				case "CashRegisterSessionStatusChanged":
					ProcessCashRegisterSessionStatusChanged();
					break;
				case "OrdersCountChanged":
					ProcessOrdersCountChanged();
					break;
				case "MsrCardDataWasRead":
					ProcessMsrCardDataReaded();
					break;
				case "StopListProductsRemainingAmountsChanged":
					ProcessStopListProductsRemainingAmountsChanged();
					break;
				case "ProductChanged":
					ProcessProductChanged();
					break;
				case "ConfigUpdate":
					ProcessConfigUpdate();
					break;
				case nameof(NotificationNames.DtRunnerRebalancingCompleted):
					ProcessDtRunnerRebalancingCompletedNotification();
					break;
				default:
					Log.Warn("Неизвестный тип нотификации: {0}", NotificationType);
					break;
			}
		}

		public void InputControllerNotificationAction()
		{
			Log.Info("Received notification with type: {@NotificationType}", NotificationType);

			ProcessPosNotifications();

			Log.Trace("Состояние при завершении действия: {0}", ComponentState);
		}

		/// <summary>
		/// Because &amp;&amp; binds tighter than ||, actions are accepted in the waiting state, or
		/// while a call result is pending but only in the PaymentWait window. That second case lets
		/// a cancel reach the SBP client.
		/// </summary>
		public bool InputControllerUserActionCondition()
		{
			return ComponentState == ControllerStates.WaitForNotificationOrUserAction
			       || ComponentState == ControllerStates.WaitForCallResult && WindowState == WindowState.PaymentWait;
		}

		/// <summary>
		/// With saveState, the current screen, window state and error are pushed first, so
		/// ShowPreviousScreen can return to them. Entering ManagerApprove or GetCashierNumber
		/// resets that window's input. Every call redraws and restarts the menu timeout clock.
		/// </summary>
		public void ChangeScreen(string screenName, WindowState newState = WindowState.Products, bool saveState = true)
		{
			Log.Trace(
				"ChangeScreen called. Args: Screen {@Screen}, NewState {@State}, IsNeedSaveState: {@IsNeedSave}",
				screenName,
				newState,
				saveState);

			if (newState == WindowState.ManagerApprove)
			{
				WindowAuth.Reset();
			}

			if (newState == WindowState.GetCashierNumber)
			{
				WindowCashierNumber.Reset();
			}

			if (saveState)
			{
				ScreenNames.Add(Screen);
				ScreenStates.Add(WindowState);
				ScreenErrors.Add(ErrorMsg);
			}

			Screen = screenName;
			WindowState = newState;
			if (Multiplier != -1 && newState != WindowState.Products && newState != WindowState.ManagerApprove)
			{
				Multiplier = -1;
			}
			ComponentState = ControllerStates.UpdateView;
			LastScreenChangeTime = DateTime.Now;
		}

		/// <summary>
		/// Pushes the current screen, as ChangeScreen does, then shows the preloader. The model is
		/// called only after the preloader has been drawn.
		/// </summary>
		public void ChangeToPreloaderBeforeCallModel(bool saveState = true)
		{
			if (saveState)
			{
				ScreenNames.Add(Screen);
				ScreenStates.Add(WindowState);
				ScreenErrors.Add(ErrorMsg);
			}

			Screen = string.Empty;
			WindowState = WindowState.Preloader;
			ComponentState = ControllerStates.CallModelAfterViewUpdate;
		}

		/// <summary>
		/// Pops one saved screen. If the top entry is a preloader, it is discarded first, so
		/// returning never lands on a spinner. With setDefault and an emptied stack, a Products
		/// window gets the default screen. When nothing is saved, it falls back to the default
		/// screen without pushing anything. Returning into the storno sum windows refreshes their
		/// prompt text.
		/// </summary>
		public void ShowPreviousScreen(bool setDefault = false)
		{
			if (WindowState == WindowState.Function && Screen == "МенюСбросЗак")
			{
				ActiveBumpTerminal = null;
			}

			if (ScreenNames.Count > 0 && ScreenStates.Count > 0)
			{
				if (ScreenStates.Last() == WindowState.Preloader)
				{
					ScreenNames.RemoveRange(ScreenNames.Count - 1, 1);
					ScreenStates.RemoveRange(ScreenStates.Count - 1, 1);
					ScreenErrors.RemoveRange(ScreenErrors.Count - 1, 1);
				}
				Screen = ScreenNames.Last();
				WindowState = ScreenStates.Last();
				ErrorMsg = ScreenErrors.Last();
				ScreenNames.RemoveRange(ScreenNames.Count - 1, 1);
				ScreenStates.RemoveRange(ScreenStates.Count - 1, 1);
				ScreenErrors.RemoveRange(ScreenErrors.Count - 1, 1);
				Log.Info("Перешли на предыдущий экран: {@Screen}, состояние окна: {@WindowState}", Screen, WindowState);

				if (ScreenNames.Count == 0 && setDefault && WindowState == WindowState.Products)
				{
					Screen = DefaultScreen;
				}
				LastScreenChangeTime = DateTime.Now;

				if (WindowState == WindowState.StornoSelectOrderMinSum)
				{
					SetManagerAuthText(InternalMessage.EnterMinimalChequeSum);
				}
				else if (WindowState == WindowState.StornoSelectOrderMaxSum)
				{
					SetManagerAuthText(InternalMessage.EnterMaximalChequeSum);
				}
			}
			else
			{
				ChangeScreen(DefaultScreen, WindowState.Products, false);
				Log.Warn("Предыдущее окно не найдено.");
			}
			ComponentState = ControllerStates.UpdateView;
		}

		private bool IsCurrentWindowModal() =>
			WindowState == WindowState.Error ||
			WindowState == WindowState.Message ||
			WindowState == WindowState.Confirm ||
			WindowState == WindowState.PaymentWait ||
			WindowState == WindowState.PaymentWait ||
			WindowState == WindowState.TimeDisconnected;

		/// <summary>
		/// Pops saved screens until the window is no longer an error, message, confirm,
		/// payment-wait or disconnected window.
		/// </summary>
		public void RemoveModalWindow()
		{
			while (IsCurrentWindowModal())
			{
				ShowPreviousScreen(false);
			}
		}

		/// <summary>
		/// Empties all three stacks and the per-screen extras, then shows the default screen
		/// without saving, leaving one clean Products level.
		/// </summary>
		public void ResetScreens()
		{
			AdditionalScreen = string.Empty;
			MultiOrder = false;
			Multiplier = -1;
			GrillMultiplier = -1;
			ScreenNames.Clear();
			ScreenStates.Clear();
			ScreenErrors.Clear();
			ChangeScreen(DefaultScreen, WindowState.Products, false);
		}

		/// <summary>
		/// Keeps an error visible across a reset: the error text is captured, the stack is reset,
		/// and then the same error is shown again over the default screen.
		/// </summary>
		public void ResetScreensExceptError()
		{
			WindowState prevState = WindowState;
			string prevError = ErrorMsg;
			ResetScreens();
			if (prevState == WindowState.Error)
			{
				ShowError(prevError);
			}
		}

		/// <summary>
		/// The error window reuses ErrorMsg for its text. The previous ErrorMsg is pushed first, so
		/// ShowPreviousScreen restores the older text. Any multiplier is dropped.
		/// </summary>
		public void ShowError(string text, bool saveState = true)
		{
			if (saveState)
			{
				ScreenNames.Add(Screen);
				ScreenStates.Add(WindowState);
				ScreenErrors.Add(ErrorMsg);
			}
			WindowState = WindowState.Error;
			ErrorMsg = text;
			ComponentState = ControllerStates.UpdateView;
			LastScreenChangeTime = DateTime.Now;
			Multiplier = -1;
		}

		/// <summary>
		/// Works like ShowError, but uses the Message window and keeps the multiplier.
		/// </summary>
		public void ShowMessage(string text, bool saveState = true)
		{
			if (saveState)
			{
				ScreenNames.Add(Screen);
				ScreenStates.Add(WindowState);
				ScreenErrors.Add(ErrorMsg);
			}
			WindowState = WindowState.Message;
			ErrorMsg = text;
			ComponentState = ControllerStates.UpdateView;
			LastScreenChangeTime = DateTime.Now;
		}

		/// <summary>
		/// ConfirmMsg is set before the screen changes so that the first redraw already shows it.
		/// </summary>
		public void ShowConfirmMessage(string message, bool saveState = true)
		{
			ConfirmMsg = message;
			ChangeScreen(string.Empty, WindowState.Confirm, saveState);
		}

		/// <summary>
		/// Chooses the total window. Write-off, employee food and non-fiscal modes each have their
		/// own. Mobile orders split on payment terminal versus not. Any active sales channel that
		/// is not a payment terminal goes to "ЭкранПередачи". Otherwise "Фискализация" opens, and
		/// if cash is already paid, "Наличные" is pushed on top of it.
		/// </summary>
		private void ShowSubtotalScreen()
		{
			AdditionalScreen = string.Empty;
			if (IsWriteOffMode)
			{
				ChangeScreen(string.Empty, WindowState.WriteOffFinishYesNo, true);
			}
			else if (IsEmployeeFoodMode)
			{
				ChangeScreen(string.Empty, WindowState.EmployeeTabNumber, true);
			}
			else if (IsNonFiscalPaymentMode)
			{
				ChangeScreen(string.Empty, WindowState.NonFiscalPaymentConfirmation, true);
			}
			else
			{
				DeletionCountHelper.SubtotalOpened();
				if (OrderNew.IsMobile())
				{
					if (OrderNew.DriveThruLogic.IsPaymentTerminal())
					{
						ChangeScreen(@"ЭкранОплМоб", WindowState.Function, true);
					}
					else
					{
						ChangeScreen(@"ЭкранСохранМоб", WindowState.Function, true);
					}
				}
				else if (OrderNew.DriveThruLogic.IsActive() && !OrderNew.DriveThruLogic.IsPaymentTerminal() ||
				        (OrderNew.CounterLogic.IsActive() && !OrderNew.CounterLogic.IsPaymentTerminal()) ||
				        (OrderNew.WalkUpWindowLogic.IsActive() && !OrderNew.WalkUpWindowLogic.IsPaymentTerminal()) ||
				        (OrderNew.CafeLogic.IsActive() && !OrderNew.CafeLogic.IsPaymentTerminal()) ||
				        (OrderNew.ColdKiosk.IsActive() && !OrderNew.ColdKiosk.IsPaymentTerminal()))
				{
					ChangeScreen(@"ЭкранПередачи", WindowState.Function, true);
				}
				else
				{
					ChangeScreen(@"Фискализация", WindowState.Tender, true);
					if (OrderNew.CashPaid > 0)
					{
						ChangeScreen(@"Наличные", WindowState.Tender, true);
					}
				}
			}
		}

		/// <summary>
		/// Shows the total screen, moves the order to its after-prepare total state, and starts the
		/// payment timer.
		/// </summary>
		public void SetTotalStateAfterPrepare()
		{
			ShowSubtotalScreen();
			OrderNew.SubTotalAfterPrepare();
			this.WorkingTimestampService.MarkPaymentBeginningTime();
		}

		/// <summary>
		/// Function starts empty. A multi-order that has no main order yet first gets a
		/// MarkOrderAsAdditional line. For example, order 15 with guid A after order 12 with guid B
		/// gives "MarkOrderAsAdditional 15 A 12 B". The order's own subtotal commands come next,
		/// then an empty kitchen order when the car is skipped.
		/// </summary>
		public void SetPrepareSubTotalState(string controllerUserAction)
		{
			Function = string.Empty;
			if (MultiOrder && string.IsNullOrEmpty(OrderNew.InternalOrder.MainOrderGuid))
			{
				Function = Function + ("MarkOrderAsAdditional " + OrderNew.InternalOrder.OrderNum + " " + OrderNew.InternalOrder.Guid + " " + lastOrderNumber + " " + lastOrderGuid + "\n");
			}
			Function += OrderNew.PrepareSubTotal(controllerUserAction, AutoCombos);
			if (OrderNew.SkipCar)
			{
				Function += OrderNew.CreateEmptyKitchenOrder();
			}
			ComponentState = ControllerStates.CallModel;
		}

		/// <summary>
		/// With no open order, the action starts a new sale instead of adding a comment. With an
		/// open order, the action text is added as a comment. Other states change nothing. The
		/// model is called only when a command was produced.
		/// </summary>
		public void ProcessPseudoProduct(string action)
		{
			if (IsSalesAllowed())
			{
				if (OrderNew.State == OrderState.New || OrderNew.State == OrderState.Finished)
				{
					Function = SetSalesStateNewAndGetFunc();
					GoSubTotalIfNoErrors = string.Empty;
				}
				else if (OrderNew.State == OrderState.Sales)
				{
					Function = OrderNew.AddComment(action);
				}
				else
				{
					Log.Info("Заказ не в состоянии продажи: {0}", OrderNew.State);
				}
				if (!string.IsNullOrEmpty(Function))
				{
					ComponentState = ControllerStates.CallModel;
				}
			}
			else
			{
				ShowError(GetSalesErrorMessage());
			}
		}

		/// <summary>
		/// By default every working timestamp is cleared and creation time is stamped now. Callers
		/// that restore an existing order pass false to keep those timestamps.
		/// </summary>
		public string SetSalesStateNewAndGetFunc(
			bool skipCar = false,
			bool isStornoProducts = false,
			bool setOrderCreateTimeAndNullPayBeginTime = true,
			bool isOutsourceDiscountMode = false)
		{
			if (setOrderCreateTimeAndNullPayBeginTime)
			{
				this.WorkingTimestampService.ResetAll();
				this.WorkingTimestampService.MarkOrderCreationTime();
			}

			return OrderNew.SetSalesStateNew(IsEmployeeFoodMode, skipCar, isStornoProducts, IsDeliveryMode, IsWriteOffMode, WriteOffPaymentTypeSelected, isOutsourceDiscountMode, IsNonFiscalPaymentMode);
		}

		/// <summary>
		/// Handles the drive-thru list, its paging and search buttons, entry and exit, skip-car,
		/// order pick and multi-order toggles. Most branches set a state or call a Show method;
		/// "АвтЗакВых" returns right after leaving the list.
		/// </summary>
		public void ProcessDriveThruOrders(string action)
		{
			if (action == "СписокЗак")
			{
				if (!IsSalesAllowed())
				{
					ShowError(GetSalesErrorMessage());
					return;
				}
				if (OrderNew.State == OrderState.Sales || OrderNew.State == OrderState.SubTotal)
				{
					// An open order blocks the list unless it is a saved auto order with no items
					// that is not Unprocessed.
					if (OrderNew.InternalOrder.AutoOrderStatus != AutoOrderStatusTypes.Saved || OrderNew.InternalOrder.Items.Count > 0 || OrderNew.InternalOrder.OrderStatus == OrderStatusTypes.Unprocessed)
					{
						ShowError(InternalMessage.ActiveOrderExistsCompleteFirst);
						return;
					}
				}
				if (OrderNew.IsPromoActive())
				{
					ShowError(InternalMessage.QrCodeProcessingWait);
					return;
				}
				if (!OrderNew.UpdateReceiptLines(OrderNew.State == OrderState.Sales, true, null, ref OrderNew.NewComboSelected, ref OrderNew.NewComboSelected))
				{
					ComponentState = ControllerStates.UpdateView;
					return;
				}
				// With cash already taken in Tender, the user must confirm. ReturnToOrdersListYes
				// then removes the payments.
				if (WindowState == WindowState.Tender && OrderNew.CashPaid > 0)
				{
					ConfirmOrderList = true;
					ShowConfirmMessage(InternalMessage.ReturnToOrderListClearPaymentsConfirmation);
				}
				else if (WindowState == WindowState.Products && OrderNew.InternalOrder.Total == 0 && OrderNew.State == OrderState.Sales)
				{
					ShowError(InternalMessage.ZeroSumOrderNotAllowed);
				}
				else
				{
					// If loyalty points were written off on an open order, the write-off is
					// cancelled first. NeedReturnToDriveThruAfterCancelLoyalty makes the call
					// result continue into the list.
					if (this.IsEditLoyaltyAllowedState(OrderNew.State) && OrderNew.LoyaltyPointsStatus == LoyaltyPointsStatus.WriteOffCompleted)
					{
						ChangeToPreloaderBeforeCallModel(saveState: true);
						NeedReturnToDriveThruAfterCancelLoyalty = true;
						Function = OrderNew.InternalOrder.GetCancelApplyLoyaltyFunc();
					}
					else
					{
						ReturnToDriveThru();
					}
				}
			}
			else if (action == "АвтЗакНаз")
			{
				DriveThruScreen.PreviousPage();
				ComponentState = ControllerStates.UpdateView;
			}
			else if (action == "АвтЗакВпер")
			{
				DriveThruScreen.NextPage();
				ComponentState = ControllerStates.UpdateView;
			}
			else if (action == "АвтЗакОбнв")
			{
				DriveThruScreen.ZeroCount = DriveThruScreen.ZeroShow.NonZero;
				Function = OrderNew.GetSavedAutoOrders(false);
				ComponentState = ControllerStates.CallModel;
			}
			else if (action == "АвтЗакАвтоОбнв")
			{
				Function = OrderNew.GetSavedAutoOrders(true);
				ComponentState = ControllerStates.CallModel;
			}
			else if (action == "АвтЗакПоиск")
			{
				DriveThruScreen.NextState();
				ComponentState = ControllerStates.UpdateView;
			}
			else if (action == "АвтЗакВых")
			{
				DriveThruScreen.ZeroCount = DriveThruScreen.ZeroShow.NonZero;
				ShowPreviousScreen(true);
				if (OrderNew.State != OrderState.New)
				{
					OrderNew.State = OrderState.Finished;
				}
				return;
			}
			else if (action == "ПропустМаш")
			{
				if (!IsSalesAllowed())
				{
					ShowError(GetSalesErrorMessage());
					return;
				}
				if (OrderNew.State == OrderState.Sales || OrderNew.State == OrderState.SubTotal)
				{
					ShowError(InternalMessage.ActiveOrderExistsCompleteFirst);
					return;
				}
				SkipCar = true;
				ShowConfirmMessage(InternalMessage.InsertCarIdWithoutOrderConfirmation);
			}
			else if (action.StartsWith("DriveThru"))
			{
				if (WindowState == WindowState.DriveThru)
				{
					// The order slot is the digit at index 10, just after "DriveThru" and one
					// separator character; subtracting 48 turns the digit character into its
					// value. For example, slot '2' with offset 4 picks orders[6].
					int num = action[10] - 48;
					if ((DriveThruScreen.offset + num) < DriveThruScreen.orders.Count)
					{
						OrderNew.NewOrder(false, false, false, false, false, string.Empty, false, false);
						OrderDto orderDto = DriveThruScreen.orders[DriveThruScreen.offset + num];
						ShowRestoredOrder(orderDto);
						// A restored skip-car order that opens straight into Tender is deleted
						// instead of being shown, and the list is fetched again.
						if (OrderNew.SkipCar && WindowState == WindowState.Tender)
						{
							ShowPreviousScreen(false);
							Function += OrderNew.DeleteOrder(false);
							Function += OrderNew.GetSavedAutoOrders(false);
							ComponentState = ControllerStates.CallModel;
							return;
						}
					}
					else
					{
						Log.Info("Выбранный заказ выходит за пределы массива, поэтому игнорируем нажатие.");
						return;
					}
				}
				else
				{
					Log.Warn("Игнорируем повторное нажатие - {@Action}", action);
					return;
				}
			}
			else if (action == "МультиЗакОнОф")
			{
				if (OrderNew.WasSubtotalChosen())
				{
					ShowError(InternalMessage.MultiOrderSwitchAfterSummaryUnavailable);
				}
				else
				{
					MultiOrder = false;
					ComponentState = ControllerStates.UpdateView;
				}
			}
			else if (action == "МультиЗакОфОн")
			{
				if (OrderNew.WasSubtotalChosen())
				{
					ShowError(InternalMessage.MultiOrderSwitchAfterSummaryUnavailable);
				}
				else if (OrderNew.IsStornoProducts)
				{
					ShowError(InternalMessage.MultiOrderNotAvailableInMode);
				}
				else if (string.IsNullOrEmpty(lastOrderGuid))
				{
					// The last order is looked up on the terminal first. FindLastOrderResult then
					// continues with CheckIfMultiOrderAllowed.
					if (OrderNew.DriveThruLogic.IsPaymentTerminal())
					{
						Function = @"FindLastOrderOnTerminal " + "\n";
					}
					else
					{
						Function = @"FindLastSaveOrderOnTerminal " + "\n";
					}
					ComponentState = ControllerStates.CallModel;
				}
				else if (!OrderNew.SavedMultiAllowed || (OrderNew.State != OrderState.Finished && OrderNew.IsGuidEqual(lastOrderGuid)))
				{
					ShowError(InternalMessage.MultiOrderAddAfterSave);
				}
				else
				{
					Function = "CheckIfMultiOrderAllowed " + lastOrderGuid;
					ComponentState = ControllerStates.CallModel;
				}
			}
		}

		/// <summary>
		/// Relies on the enum order of OrderState: every state from New up to, but not including,
		/// Finished counts as editable.
		/// </summary>
		private bool IsEditLoyaltyAllowedState(OrderState state)
		{
			return state >= OrderState.New && state < OrderState.Finished;
		}

		/// <summary>
		/// Leaves Tender for the previous screen, opens the drive-thru list from Products, and
		/// queues commands. A live order gets DeletePaymentLock and SetTotalFlag, and the list is
		/// refreshed. The local order is always finished afterwards.
		/// </summary>
		public void ReturnToDriveThru()
		{
			if (WindowState == WindowState.Tender)
			{
				ShowPreviousScreen(true);
			}
			if (WindowState == WindowState.Products)
			{
				ChangeScreen(string.Empty, WindowState.DriveThru, true);
			}
			Function = string.Empty;
			if (WindowState == WindowState.DriveThru)
			{
				if (!OrderNew.SkipCar && OrderNew.State != OrderState.Finished)
				{
					Function += OrderNew.DeletePaymentLock();
					Function += OrderNew.SetTotalFlag();
				}
				Function += OrderNew.GetSavedAutoOrders(false);
			}
			if (!string.IsNullOrEmpty(Function))
			{
				ComponentState = ControllerStates.CallModel;
			}
			FinishOrder();
		}

		/// <summary>
		/// Opening the menu clears the chosen terminal. Choosing a terminal looks it up in
		/// BumpTerminals by operation name and calls the model without a wait message. Any other
		/// bump action needs a chosen terminal and shows a wait message first.
		/// </summary>
		public void ProcessBump(string action)
		{
			if (action == "МенюСбросЗак")
			{
				ActiveBumpTerminal = null;
				ChangeScreen("МенюСбросЗак", WindowState.Function, true);
			}
			else if (action == "МенюСбрВыбрТерм")
			{
				if (WindowState == WindowState.BumpSelectTerminal)
				{
					ShowPreviousScreen();
				}
				Function = "BumpTerminal " + action;
				BumpShowWaitAndCallModel();
			}
			else if (action.StartsWith("МенюСбрУстТерм"))
			{
				string activeRegisteredExternalOperation = action.Replace("МенюСбрУстТерм ", "");
				ActiveBumpTerminal = BumpTerminals.First(x => x.RegisteredExternalOperation == activeRegisteredExternalOperation);
				Function = "BumpTerminal " + action;
				ComponentState = ControllerStates.CallModel;
			}
			else
			{
				if (ActiveBumpTerminal == null)
				{
					ShowError(InternalMessage.SelectTerminal);
					return;
				}
				Function = "BumpTerminal " + action;
				BumpShowWaitAndCallModel();
			}
		}

		/// <summary>
		/// Shows the wait message, then calls the model after that message has been drawn.
		/// </summary>
		private void BumpShowWaitAndCallModel()
		{
			ShowMessage(InternalMessage.CommandExecutionWait);
			this.ComponentState = ControllerStates.CallModelAfterViewUpdate;
		}

		public void ProcessPosUserAction()
		{
			Window.ProcessPosUserAction();
		}

		/// <summary>
		/// Only the last space-separated token of the action is used. For example, "X Y ПоДате"
		/// dispatches as "ПоДате". "Отмена" goes back to the manager menu unless the search choice
		/// window is open, because that window handles the token itself.
		/// </summary>
		public void PrintCashMemoChequeAction(string controllerUserAction)
		{
			var action = controllerUserAction.Split(' ').Last();

			if (action == "Отмена" && WindowState != WindowState.PrintChequeSearchChoice)
			{
				ShowPreviousScreenUntil("МенюМенедж", WindowState.Function);
				return;
			}

			switch (WindowState)
			{
				case WindowState.PrintChequeSearchChoice:
					HandlePrintChequeSearchChoice(action);
					break;
				case WindowState.PrintChequeSelectDate:
				case WindowState.PrintChequeSelectOrderNum:
					HandleSelectDateOrOrderNum(action);
					break;
				case WindowState.PrintChequeOrderSelection:
					HandleOrderSelection(action);
					break;
				case WindowState.PrintChequeSelectPointOfSale:
					HandleSelectPointOfSale(action);
					break;
				case WindowState.PrintChequeSelectOrderMinSum:
				case WindowState.PrintChequeSelectOrderMaxSum:
					HandleSelectOrderSum(action, WindowState);
					break;
			}
		}

		/// <summary>
		/// Stops at the target screen or when the stack is empty, whichever comes first.
		/// </summary>
		private void ShowPreviousScreenUntil(string targetScreen, WindowState targetState)
		{
			while ((Screen != targetScreen || WindowState != targetState) && ScreenNames.Count > 0)
			{
				ShowPreviousScreen();
			}
		}

		private void HandlePrintChequeSearchChoice(string action)
		{
			PrintChequeOrderNum = string.Empty;
			if (action == "ПоДате")
			{
				ChangeScreen(string.Empty, WindowState.PrintChequeSelectDate, true);
			}
			else if (action == "ПоНомЗак")
			{
				ChangeScreen(string.Empty, WindowState.PrintChequeSelectOrderNum, true);
			}
			else if (action == "Отмена")
			{
				ShowPreviousScreenUntil("МенюМенедж", WindowState.Function);
			}
		}

		private void HandleSelectDateOrOrderNum(string action)
		{
			if (action == "ПинНазад")
			{
				ShowPreviousScreenUntil("МенюМенедж", WindowState.Function);
			}
			else if (action == "НазадВозм")
			{
				ShowPreviousScreen();
			}
			else if (action == "ПинВВОД")
			{
				// "ПинВВОД" and "ОК" send the same command, which depends on whether a date or an
				// order number is being chosen. Only "ПинВВОД" shows the preloader first.
				var orderIdAction = WindowState == WindowState.PrintChequeSelectDate ? "GetTerminalsWithCashRegister " : "PrintChequeFindOrdersByOrderNum ";
				Function = orderIdAction + PrintChequeOrderNum + " " + Settings.Common.ReceiptCopyPartialNumberSearchEnabled;
				ChangeToPreloaderBeforeCallModel(true);
			}
			else if (action == "ОК")
			{
				var orderIdAction = WindowState == WindowState.PrintChequeSelectDate ? "GetTerminalsWithCashRegister " : "PrintChequeFindOrdersByOrderNum ";
				Function = orderIdAction + PrintChequeOrderNum + " " + Settings.Common.ReceiptCopyPartialNumberSearchEnabled;
				ComponentState = ControllerStates.CallModel;
			}
		}

		private void HandleOrderSelection(string action)
		{
			if (action == "Печать")
			{
				ChangeScreen(string.Empty, WindowState.PrintChequeYesNoOrderNum, true);
			}
			else if (action == "Выход")
			{
				ShowPreviousScreenUntil("МенюМенедж", WindowState.Function);
			}
			else if (action == "Назад")
			{
				ShowPreviousScreen();
			}
		}

		private void HandleSelectPointOfSale(string action)
		{
			if (action == "НазадВозм")
			{
				ShowPreviousScreen();
			}
			else if (action == "ОК")
			{
				ChangeScreen(string.Empty, WindowState.PrintChequeSelectOrderMinSum, true);
			}
		}

		public void HandleDTRunnerCommandChoice(string action)
		{
			// The choice's cancel comes back as the runner button itself (036), and closes the choice.
			if (action == Windows.Id.РаннерАр.ToString("G") && WindowState == WindowState.DTRunnerCommandChoice)
			{
				ShowPreviousScreen();
			}
			else if (action == Windows.Id.РаннерАр.ToString("G"))
			{
				ChangeScreen(Windows.ScreenSystemId.dtrunnercommandchoicepopup.ToString("G"), WindowState.DTRunnerCommandChoice, true);
			}
			else if (action == Windows.Id.РаннерАрВкл.ToString("G"))
			{
				this.Function = "CallKdsBalancerPlugin " + CallDtRunnerCommandTypes.TurnOn.ToString();
				ComponentState = ControllerStates.CallModel;
			}
			else if (action == Windows.Id.РаннерАрВыкл.ToString("G"))
			{
				this.Function = "CallKdsBalancerPlugin " + CallDtRunnerCommandTypes.TurnOff.ToString();
				ComponentState = ControllerStates.CallModel;
			}
		}

		/// <summary>
		/// "ПинВВОД" moves from the minimum-sum entry to the maximum-sum entry, and from the
		/// maximum-sum entry to the order list.
		/// </summary>
		private void HandleSelectOrderSum(string action, WindowState state)
		{
			if (action == "ПинНазад")
			{
				ShowPreviousScreenUntil("МенюМенедж", WindowState.Function);
			}
			else if (action == "ПинВВОД")
			{
				if (state == WindowState.PrintChequeSelectOrderMinSum)
				{
					ChangeScreen(string.Empty, WindowState.PrintChequeSelectOrderMaxSum, true);
				}
				else
				{
					ChangeScreen(string.Empty, WindowState.PrintChequeOrderSelection, true);
				}
			}
		}

		/// <summary>
		/// Builds a screen name from the selected write-off type by removing spaces and double
		/// quotes. For example, 'Write off "A"' becomes 'WriteoffA'.
		/// </summary>
		private string GetWriteoffScreenForWriteoffType()
		{
			return WriteOffPaymentTypeSelected.Replace(" ", "").Replace("\"", "");
		}

		/// <summary>
		/// Used when a total fails because a sauce or modifier choice is missing. It redraws the
		/// lines, opens the required choice, and stores the pressed total action in
		/// GoSubTotalIfNoErrors so it runs again once the order loads without errors.
		/// </summary>
		private void ShowSauceError()
		{
			OrderNew.UpdateReceiptLines(OrderNew.State == OrderState.Sales, true, null, ref OrderNew.ComboSelected, ref OrderNew.Selected);
			OrderNew.IsModificatorScreenClosed = true;
			OrderNew.GetSauceOrModificators(out string addScreen, out ChooseNames, out ModificatorsDto, out PromoDto, false, false, null);
			if (addScreen != "БезМодификатор" || AdditionalScreen != "ДопМодификатор")
			{
				AdditionalScreen = addScreen;
			}
			GoSubTotalIfNoErrors = ControllerUserAction;
			ComponentState = ControllerStates.UpdateView;
		}

		private void ShowReceiptPriceError()
		{
			ShowError(InternalMessage.ZeroSumOrderNotAllowed);
		}

		/// <summary>
		/// Sets the prompt and clears any typed manager id and code, so each approval starts with
		/// empty input.
		/// </summary>
		public void SetManagerAuthText(string text)
		{
			PinCodeMsg = text;
			HideInputString = false;
			ManagerId = string.Empty;
			ManagerCode = string.Empty;
		}

		/// <summary>
		/// Applies only to actions that start with "DeleteProduct" on an open order. Deleting the
		/// last position needs a manager. Otherwise a deletion that would cancel a promo asks for
		/// confirmation and keeps the action to run later.
		/// </summary>
		private bool IsDeleteProductNeedConfirmation()
		{
			bool isNeedConfirmation = false;
			if (ControllerUserAction.IndexOf("DeleteProduct") == 0
			    && OrderNew.State != OrderState.Finished
			    && OrderNew.State != OrderState.New
			   )
			{
				int prevItemCount = OrderNew.GetPositionsCount();
				if (prevItemCount == 1)
				{
					SetManagerAuthText(InternalMessage.DeleteLastItemManagerAuthRequired);
					AuthManager();
					isNeedConfirmation = true;
				}
				else if (OrderNew.IsDeleteProductCancelPromo())
				{
					RemoveProductUserActionCommand = ControllerUserAction;
					ShowConfirmMessage(InternalMessage.DeleteProductWithPromoConfirmation);
					isNeedConfirmation = true;
				}
			}
			return isNeedConfirmation;
		}

		/// <summary>
		/// A size change that would cancel a promo on an open order asks for confirmation, like the
		/// delete case.
		/// </summary>
		private bool IsChangeSizeNeedConfirmation()
		{
			bool isNeedConfirmation = false;
			if (ControllerUserAction.IndexOf("ChangeSize") == 0
			    && OrderNew.State != OrderState.Finished
			    && OrderNew.State != OrderState.New
			    && OrderNew.IsDeleteProductCancelPromo())
			{
				RemoveProductUserActionCommand = ControllerUserAction;
				ShowConfirmMessage(InternalMessage.ChangeSizeWithPromoConfirmation);
				isNeedConfirmation = true;
			}
			return isNeedConfirmation;
		}

		/// <summary>
		/// The price limit is checked before the quantity limit, and only the first limit reached
		/// triggers approval. The amount limit message shows ReceiptTotal divided by 100 next to
		/// the configured maximum.
		/// </summary>
		private bool IsPriceOrProductNumberNeedConfirmation()
		{
			bool isNeedConfirmation = false;
			if (this.OrderMaxPriceWorker.NeedManagerPermissions(ControllerUserAction, OrderNew.ReceiptTotal, out decimal maxOrderPrice, out bool isNoNeedAllowError))
			{
				if (isNoNeedAllowError == false)
				{
					SetManagerAuthText(string.Format(InternalMessage.OrderAmountLimitManagerAuth, OrderNew.ReceiptTotal / 100, maxOrderPrice));
				}
				else
				{
					SetManagerAuthText(InternalMessage.OrderAmountThresholdManagerAuth);
				}
				AuthManager();
				isNeedConfirmation = true;
			}
			else if (this.OrderMaxQuantityWorker.NeedManagerPermissions(OrderNew, ControllerUserAction, Multiplier, out int currentItemsCount, out int maxItemsCount, out bool isNotNeedAllowError))
			{
				if (isNotNeedAllowError == false)
				{
					SetManagerAuthText(string.Format(InternalMessage.OrderProductCountLimitManagerAuth, currentItemsCount, maxItemsCount));
				}
				else
				{
					SetManagerAuthText(InternalMessage.OrderProductCountThresholdManagerAuth);
				}
				AuthManager();
				isNeedConfirmation = true;
			}
			return isNeedConfirmation;
		}

		/// <summary>
		/// Configured buttons always need a manager. Write-off, employee food, refund, non-fiscal
		/// and outsource-discount orders skip the delete, size, price and quantity checks. A true
		/// result means a screen has already been opened.
		/// </summary>
		private bool NeedConfirmation()
		{
			bool isNeedConfirmation = false;
			if (this.buttonsWithManagerAuth.Any(x => ControllerUserAction.Contains(x)))
			{
				SetManagerAuthText(InternalMessage.EnterManagerId);
				AuthManager();
				isNeedConfirmation = true;
			}
			else if (!IsWriteOffMode && !IsEmployeeFoodMode && !IsRefundByProductMode && !IsNonFiscalPaymentMode && OrderNew != null && !OrderNew.IsOutsourceDiscountMode)
			{
				if (IsDeleteProductNeedConfirmation() || IsChangeSizeNeedConfirmation() || IsPriceOrProductNumberNeedConfirmation())
				{
					isNeedConfirmation = true;
				}
			}
			return isNeedConfirmation;
		}

		/// <summary>
		/// Returns true when a manager screen was opened. Special-mode orders are never limited. An
		/// order with no items left needs approval right away. Otherwise
		/// OrderDeletionQuantityWorker decides from count, and the cursor is saved for rollback
		/// before approval.
		/// </summary>
		public bool CheckDeletions(int count)
		{
			int itemCount = OrderNew.GetItemsCount();
			if (OrderNew.IsPosInWriteOffMode ||
			    OrderNew.IsEmployeeFood ||
			    OrderNew.IsStornoProducts ||
			    OrderNew.IsDeliveryOrder ||
			    OrderNew.IsNonFiscalPaymentMode)
			{
				return false;
			}

			if (itemCount == 0)
			{
				SetManagerAuthText(InternalMessage.DeleteLastItemManagerAuthRequired);
				ChangeScreen(Screen, WindowState.ManagerApprove, true);
				return true;
			}

			var decrementedCount = this.OrderDeletionQuantityWorker.NeedManagerPermissions(count, out string message);
			if (decrementedCount)
			{
				SetManagerAuthText(message);
				SaveSelectOrderProduct();
				ChangeScreen(Screen, WindowState.ManagerApprove, true);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Keeps the action for replay and opens approval with a blank screen name.
		/// </summary>
		private void AuthManager()
		{
			ActionWithManagerPermissions = ControllerUserAction;
			ChangeScreen(string.Empty, WindowState.ManagerApprove, true);
		}

		/// <summary>
		/// Same as AuthManager, except that the current screen name stays under the approval
		/// window.
		/// </summary>
		private void CheckManagerPermissionsForAction()
		{
			ActionWithManagerPermissions = ControllerUserAction;
			ChangeScreen(Screen, WindowState.ManagerApprove, true);
		}

		/// <summary>
		/// Checks run in a fixed order: "Init" first, then the validation rules, manager
		/// confirmation, the auto-combo proposal, and the manager approval for totals in
		/// employee-food and outsource-discount orders. Only then does the action reach Window.
		/// Each check that opens a screen stops the chain.
		/// </summary>
		private void InputControllerUserActionInWaitState()
		{
			Log.Info("Received action from View {@ControllerUserAction}.", ControllerUserAction);
			this.perfActLog.LogActionGuid(this.ActionGuid, "BusinessLogicControllerComponent.InputControllerUserActionAction", nameof(InputControllerUserActionInWaitState));
			if (ControllerUserAction == "Init")
			{
				// After GetLastOrder or an UnprocessPayment command, "Init" only redraws. Any
				// other previous command restarts initialisation from StartInitModel.
				if (PreviousFunction != "GetLastOrder " && !PreviousFunction.Contains("UnprocessPayment"))
				{
					InitializationNeed = true;
					ComponentState = ControllerStates.StartInitModel;
				}
				else
				{
					PreviousFunction = string.Empty;
					ComponentState = ControllerStates.UpdateView;
				}
				return;
			}
			if (!IsValid())
			{
				return;
			}
			
			if (NeedConfirmation())
			{
				return;
			}

			if (Is_ComboPossible())
			{
				ShowConfirmMessage(AutoCombos.GetConfirmationText(OrderNew.InternalOrder.GetPriceCategory()));
				return;
			}

			if (IsEmployeeFoodMode)
			{
				if (ControllerUserAction.StartsWith("ИтогЗл") || ControllerUserAction.StartsWith("ИтогНаВын"))
				{
					EmployeeTabNumberData = null;
					SetManagerAuthText(InternalMessage.EnterManagerId);
					CheckManagerPermissionsForAction();
					return;
				}
			}

			if (OrderNew is { IsOutsourceDiscountMode: true })
			{
				if (ControllerUserAction.StartsWith("ИтогЗл") || ControllerUserAction.StartsWith("ИтогНаВын"))
				{
					SetManagerAuthText(InternalMessage.EnterManagerId);
					CheckManagerPermissionsForAction();
					return;
				}
			}

			ProcessPosUserAction();
			Log.Trace("Состояние при завершении действия: {0}", ComponentState);
		}

		/// <summary>
		/// While a call result is pending, the only action handled is "Отмена" in the PaymentWait
		/// window, which cancels the SBP payment.
		/// </summary>
		public void InputControllerUserActionAction()
		{
			if (ComponentState == ControllerStates.WaitForNotificationOrUserAction)
			{
				InputControllerUserActionInWaitState();
			}
			else if (ComponentState == ControllerStates.WaitForCallResult)
			{
				if (this.WindowState == WindowState.PaymentWait && ControllerUserAction == "Отмена")
				{
					this.sbpClient.CancelSBPPayment();
				}
			}
		}

		public bool OutputCallModelCondition()
		{
			return ComponentState == ControllerStates.CallModel;
		}

		/// <summary>
		/// Function is copied to PreviousFunction, logged and then cleared. The controller then
		/// waits for the call result.
		/// </summary>
		public void OutputCallModelAction()
		{
			this.PreviousFunction = this.Function;
			this.Log.Info("Sending commands from CallModelMessage to ModelComponent {@Comands}", Function);
			this.Function = string.Empty;
			this.ComponentState = ControllerStates.WaitForCallResult;
		}

		/// <summary>
		/// Results are also accepted in the waiting state, but InputCallResultAction processes them
		/// only in WaitForCallResult.
		/// </summary>
		public bool InputCallResultCondition()
		{
			return ComponentState == ControllerStates.WaitForCallResult || ComponentState == ControllerStates.WaitForNotificationOrUserAction;
		}

		/// <summary>
		/// An order with no active products is deleted unless it is a skip-car order. The return
		/// value tells the caller that a model call has been queued.
		/// </summary>
		public bool DeleteOrderIfEmpty()
		{
			bool running = false;
			if (OrderNew.InternalOrder.CountActiveProducts() == 0 && !OrderNew.InternalOrder.SkipCar)
			{
				Function = OrderNew.DeleteOrder(false);
				ComponentState = ControllerStates.CallModel;
				running = true;
			}
			return running;
		}

		/// <summary>
		/// posState is a list of key=value pairs separated by semicolons. Multi-order is refused as
		/// soon as storno, skip car, write-off, non-fiscal or employee food is "True". For example,
		/// "SkipCar=True;IsWriteOff=False" gives false. An empty state allows it.
		/// </summary>
		private bool PosStateAllowedMultiOrder(string posState)
		{
			bool isMultiOrder = true;
			if (!string.IsNullOrEmpty(posState))
			{
				string[] states = posState.Split(';');
				foreach (string state in states)
				{
					if (!string.IsNullOrEmpty(state))
					{
						var s = state.Split('=');
						if (s[0] == "IsStornoProductMode" || s[0] == "SkipCar" ||
						    s[0] == "IsWriteOff" || s[0] == "IsNonFiscalPaymentMode" ||
						    s[0] == "IsEmployeeFood")
						{
							if (s[1] == "True")
							{
								isMultiOrder = false;
								break;
							}
						}
					}
				}
			}
			return isMultiOrder;
		}

		/// <summary>
		/// Parses the same key=value list back into the controller. Each mode key that is "True"
		/// overwrites CashWorkingMode, so a later key wins. OrderCreationTime is parsed with the
		/// invariant culture and replaces the creation stamp that was set at the start of this
		/// method.
		/// </summary>
		private void RestorePosState(string posState)
		{
			this.WorkingTimestampService.MarkOrderCreationTime();
			if (!string.IsNullOrEmpty(posState))
			{
				string[] states = posState.Split(';');
				foreach (string state in states)
				{
					if (!string.IsNullOrEmpty(state))
					{
						var s = state.Split('=');
						if (s[0] == "IsDeliveryOrder")
						{
							if (s[1] == "True")
							{
								CashWorkingMode = CashWorkingModes.Delivery;
								OrderNew.IsDeliveryOrder = true;
							}
						}
						else if (s[0] == "IsEmployeeFood")
						{
							if (s[1] == "True")
							{
								CashWorkingMode = CashWorkingModes.EmployeeFood;
								OrderNew.IsEmployeeFood = true;
							}
						}
						else if (s[0] == "IsNonFiscalPaymentMode")
						{
							if (s[1] == "True")
							{
								CashWorkingMode = CashWorkingModes.NonFiscalPayment;
								OrderNew.IsNonFiscalPaymentMode = true;
							}
						}
						else if (s[0] == "IsEnteringOutsourceDiscountMode") {
								OrderNew.FinishedOutsourceDiscount = false;
								OrderNew.IsOutsourceDiscountMode = s[1] == "True";
								OrderNew.InternalOrder.IsOutsourceDiscountMode = OrderNew.IsOutsourceDiscountMode;
						}
						else if (s[0] == "IsWriteOff")
						{
							if (s[1] == "True")
							{
								CashWorkingMode = CashWorkingModes.WriteOff;
								OrderNew.SetIsWriteOff(true);
							}
						}
						else if (s[0] == "WriteOffReason")
						{
							WriteOffPaymentTypeSelected = s[1];
							OrderNew.WriteOffReason = s[1];
						}
						else if (s[0] == "OrderCreationTime")
						{
							var timestamp = DateTime.Parse(s[1], CultureInfo.InvariantCulture);
							this.WorkingTimestampService.MarkOrderCreationTime(timestamp);
						}
						else if (s[0] == "SkipCar")
						{
							OrderNew.SkipCar = s[1] == "True";
						}
						else if (s[0] == "IsStornoProductMode")
						{
							if (s[1] == "True")
							{
								CashWorkingMode = CashWorkingModes.Refund;
								OrderNew.SetIsStornoProduct(true);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// The screen name passed here is the text "FindScreen" followed by the write-off screen
		/// and the default screen. It is shown without saving the previous screen.
		/// </summary>
		public void ShowWriteOffScreen()
		{
			var writeOffScreen = GetWriteoffScreenForWriteoffType();
			ChangeScreen("FindScreen " + writeOffScreen + " " + DefaultScreen, WindowState.Products, false);
		}

		private void ProcessOrderPayments(List<PaymentDto> payments, List<PaymentDto> fiscalizedPayments)
		{
			// Totals are rebuilt from scratch on every load. Cash, and the write-off and non-fiscal
			// payments that a write-off, employee meal or non-fiscal order shows as paid, count only
			// from unfiscalized payments; card and SBP sums add both unfiscalized and locally
			// fiscalized payments.
			OrderNew.CashPaid = 0;
			OrderNew.CardPaid = 0;
			OrderNew.SbpPaid = 0;
			OrderNew.PaymentExist = false;
			OrderNew.ProcessedPaymentExist = false;
			if (payments != null)
			{
				foreach (PaymentDto payment in payments)
				{
					if (payment.Type == PaymentTypes.Cash
					    || payment.Type == PaymentTypes.VirtualCash
					    || payment.Type == PaymentTypes.WriteOff
					    || payment.Type == PaymentTypes.NonFiscalPayment)
					{
						OrderNew.CashPaid += payment.Value;
					}
					if (payment.Type == PaymentTypes.Card)
					{
						OrderNew.CardPaid += payment.Value;
					}
					if (payment.Type == PaymentTypes.Sbp)
					{
						OrderNew.SbpPaid += payment.Value;
					}
					// ProcessedPaymentExist later makes ShowRestoredOrder start an
					// unprocess-payment attempt for Unprocessed orders on payment terminals.
					if (payment.Status == InternalPaymentStatus.Processed)
					{
						OrderNew.ProcessedPaymentExist = true;
					}
					OrderNew.PaymentExist = true;
				}
			}

			if (fiscalizedPayments != null)
			{
				foreach (PaymentDto payment in fiscalizedPayments)
				{
					if (payment.Type == PaymentTypes.Card)
					{
						OrderNew.CardPaid += payment.Value;
					}
					if (payment.Type == PaymentTypes.Sbp)
					{
						OrderNew.SbpPaid += payment.Value;
					}
					if (payment.Status == InternalPaymentStatus.Processed)
					{
						OrderNew.ProcessedPaymentExist = true;
					}
					OrderNew.PaymentExist = true;
				}
			}
		}

		/// <summary>
		/// Resets all local payment, selection and mode fields, then rebuilds them from the stored
		/// POS state and order type. Delivery types force delivery mode. The method then chooses
		/// Subtotal or Sales, the screen, and the follow-up commands. The order is loaded and
		/// snapshotted before the selection and the total screen are worked out.
		/// </summary>
		public void ShowRestoredOrder(OrderDto o)
		{
			Function = string.Empty;
			MultiOrder = false;
			OrderNew.InternalOrder.Guid = o.Id.ToString();
			OrderNew.InternalOrder.OrderNum = o.OrderNumber;
			OrderNew.Selected = -1;
			OrderNew.ComboSelected = -1;
			OrderNew.NewSelected = -1;
			OrderNew.NewComboSelected = -1;
			OrderNew.CashPaid = 0;
			OrderNew.CardPaid = 0;
			OrderNew.SbpPaid = 0;
			OrderNew.Change = 0;
			OrderNew.PaymentExist = false;
			OrderNew.ProcessedPaymentExist = false;
			OrderNew.IsDeliveryOrder = false;
			OrderNew.WriteOffReason = string.Empty;
			RestorePosState(o.PosState);
			OrderNew.Phone = o.ReceiptPhone;
			OrderNew.Email = o.ReceiptEmail;
			OrderNew.OrderType = o.OrderType;
			IsManagerAuthPromptShown = IsWriteOffMode || IsRefundByProductMode || IsNonFiscalPaymentMode;

			if (o.OrderType == OrderTypes.DeliveryCourier || o.OrderType == OrderTypes.DeliveryPickup)
			{
				CashWorkingMode = CashWorkingModes.Delivery;
				OrderNew.IsDeliveryOrder = true;
				OrderNew.InternalOrder.IsDeliveryOrder = true;
			}

			// SubTotal is chosen only with a total timestamp and at least one of three conditions:
			// the total screen was last, a save time exists, or an external number exists on a
			// non-delivery order. Everything else reopens in Sales.
			if (o.TotalTimeStamp != null &&
			    (o.IsTotalScreenLast == "True" || o.SaveTime != null || (!string.IsNullOrEmpty(o.ExternalNumber) && !OrderNew.IsDeliveryOrder)))
			{
				OrderNew.State = OrderState.SubTotal;
			}
			else
			{
				OrderNew.State = OrderState.Sales;
			}

			if (OrderNew.IsEmployeeFood)
			{
				ChangeScreen(@"ЕдаДляСотр", WindowState.Products, false);
			}
			else if (IsWriteOffMode)
			{
				ShowWriteOffScreen();
			}
			else if (IsNonFiscalPaymentMode)
			{
				var selectedNonFiscalPayment = Settings.NonFiscalPayments.PaymentsOption.FirstOrDefault(a => a.PaymentType == OrderNew.WriteOffReason);
				var screen = selectedNonFiscalPayment?.AssociatedScreen ?? string.Empty;
				ChangeScreen(screen, WindowState.Products, false);
			}
			else if (OrderNew.IsDeliveryOrder)
			{
				if (OrderNew.State == OrderState.SubTotal)
				{
					ChangeScreen(@"ВыборСлужбыДоставки", WindowState.Function, true);
				}
				else
				{
					ChangeScreen(DefaultScreen, WindowState.Products, false);
				}
			}
			else if (OrderNew.IsOutsourceDiscountMode)
			{
				ChangeScreen(@"ОбедСоСкидкой", WindowState.Products, false);
			}

			ProcessOrderLoad(o, true);
			SaveOrder(o);

			// A restored member of a group order turns multi-order back on and uses its main order
			// as the attach target.
			MultiOrder = !string.IsNullOrEmpty(OrderNew.InternalOrder.MainOrderGuid) && OrderNew.InternalOrder.MainOrderNumber != null;
			if (MultiOrder)
			{
				lastOrderGuid = OrderNew.InternalOrder.MainOrderGuid;
				lastOrderNumber = (int)OrderNew.InternalOrder.MainOrderNumber;
			}

			OrderNew.SelectFirstActiveLine(ref OrderNew.ComboSelected, ref OrderNew.Selected);
			OrderNew.NewComboSelected = OrderNew.ComboSelected;
			OrderNew.NewSelected = OrderNew.Selected;
			OrderNew.GetSauceOrModificators(out string addScreen, out ChooseNames, out ModificatorsDto, out PromoDto);
			if (addScreen != "БезМодификатор" || AdditionalScreen != "ДопМодификатор")
			{
				AdditionalScreen = addScreen;
			}
			// Outside special modes, an order that may be totalled reopens its total screen. On a
			// payment terminal it takes a payment lock (unless the car is skipped) and records the
			// open-for-payment time. Any other order returns to Sales through SetSalesStateBack.
			if (OrderNew.State == OrderState.SubTotal && !OrderNew.IsDeliveryOrder)
			{
				if (IsWriteOffMode == false && IsEmployeeFoodMode == false && OrderNew.IsSubtotalAllowed()
				    && IsNonFiscalPaymentMode == false)
				{
					this.WorkingTimestampService.MarkPaymentBeginningTime();
					ShowSubtotalScreen();
					if ((OrderNew.DriveThruLogic.IsActive() && OrderNew.DriveThruLogic.IsPaymentTerminal())
					    || (OrderNew.CounterLogic.IsActive() && OrderNew.CounterLogic.IsPaymentTerminal())
					    || (OrderNew.WalkUpWindowLogic.IsActive() && OrderNew.WalkUpWindowLogic.IsPaymentTerminal())
					    || (OrderNew.CafeLogic.IsActive() && OrderNew.CafeLogic.IsPaymentTerminal())
					    || (OrderNew.ColdKiosk.IsActive() && OrderNew.ColdKiosk.IsPaymentTerminal()))
					{
						if (!OrderNew.SkipCar)
						{
							Function += OrderNew.AddPaymentLock(CashTerminalData.CashNumber);
						}
						Function += OrderNew.InternalOrder.SetOrderExternalData("OpenForPaymentTime", DateTime.Now.ToString("O"), true);
					}

					// An Unprocessed order with a processed payment on a payment terminal shows
					// attempt 1 and queues UnprocessPayment, to be sent after that message has
					// been drawn.
					if (o.Status == OrderStatusTypes.Unprocessed && OrderNew.ProcessedPaymentExist &&
					    (OrderNew.DriveThruLogic.IsPaymentTerminal()
					     || OrderNew.CounterLogic.IsPaymentTerminal()
					     || OrderNew.WalkUpWindowLogic.IsPaymentTerminal()
					     || OrderNew.CafeLogic.IsPaymentTerminal()
					     || OrderNew.ColdKiosk.IsPaymentTerminal()))
					{
						Log.Warn("Was found order with unprocess payment.");
						NeedUnprocessPaymentBeforeOpenOrder = true;
						UnprocessPaymentAttempt = 1;
						ShowMessage(string.Format(InternalMessage.UnfinishedPaymentOnOrderRestore, UnprocessPaymentAttempt, UnprocessPaymentRetryCount));
						Function += OrderNew.UnprocessPayment();
						ComponentState = ControllerStates.CallModelAfterViewUpdate;
					}
				}
				else
				{
					if (WindowState != WindowState.Products)
					{
						ShowPreviousScreen();
					}
					Function = OrderNew.SetSalesStateBack();
				}
			}

			SetTenderWindowTitle();
			// A restored empty order is deleted, except in outsource-discount mode or while the
			// post-restore manager prompt is pending.
			if (!OrderNew.IsOutsourceDiscountMode && !IsManagerAuthPromptShown)
			{
				DeleteOrderIfEmpty();
			}

			// CallModelAfterViewUpdate is kept if it was already set, so the unprocess message is
			// drawn before the commands are sent.
			if (!string.IsNullOrEmpty(Function) && ComponentState != ControllerStates.CallModelAfterViewUpdate)
			{
				ComponentState = ControllerStates.CallModel;
			}
		}

		/// <summary>
		/// Returns from the total screen to editing. A drive-thru list found under it is popped
		/// too. The payment timer is reset only when the Products window is reached.
		/// </summary>
		public void SetSaleStateAfterPrepare()
		{
			OrderNew.SetSalesStateAfterPrepare();
			ShowPreviousScreen();
			if (WindowState == WindowState.DriveThru)
			{
				ShowPreviousScreen(true);
			}
			OrderNew.GetSauceOrModificators(out AdditionalScreen, out ChooseNames, out ModificatorsDto, out PromoDto);
			if (WindowState == WindowState.Products)
			{
				this.WorkingTimestampService.ResetPaymentBeginningTime();
			}
		}

		/// <summary>
		/// An Ok result restores the saved order unless its status is Unfiscalized or
		/// PendingUnfiscalized. For those, when non-fiscal cheque printing is enabled and no print
		/// time is recorded, the order is restored only so it can be finished, and a retry
		/// confirmation is shown over the default screen. A failed lookup just redraws.
		/// </summary>
		public void GetLastOrderResult(CommandResult commandResult)
		{
			if (commandResult.CommandResultType == CommandResultTypes.Ok)
			{
				OrderDto savedOrder = XmlSerializerHelper.Deserialize<OrderDto>(commandResult.Value);
				if (savedOrder.Status != OrderStatusTypes.Unfiscalized && savedOrder.Status != OrderStatusTypes.PendingUnfiscalized)
				{
					ShowRestoredOrder(savedOrder);
				}
				else
				{
					if (Settings.Common.NonFiscalChequePrintEnabled)
					{
						if (!savedOrder.NonFiscalReceiptPrintTime.HasValue)
						{
							NeedRetryPrintNonFiscalReceipt = true;
							ShowRestoredOrder(savedOrder);
							FinishOrder();
							ResetScreens();
							ShowConfirmMessage(InternalMessage.NonFiscalReceiptPrintFailedInLastOrder);
						}
					}
				}
			}
			else
			{
				if (OrderNew.IsDeliveryOrder)
				{
					OrderNew.UpdateReceiptLines(OrderNew.State == OrderState.Sales, false, null, ref OrderNew.ComboSelected, ref OrderNew.Selected);
				}
				ComponentState = ControllerStates.UpdateView;
			}
		}

		/// <summary>
		/// The group's main order takes precedence over the found order itself. canMerge means that
		/// the found order, or its group, is the current order. In that case, or when the stored
		/// POS state forbids multi-order, the error is shown; otherwise CheckIfMultiOrderAllowed is
		/// sent.
		/// </summary>
		public void FindLastOrderResult(CommandResult commandResult)
		{
			if (commandResult.CommandResultType == CommandResultTypes.Ok)
			{
				bool canMerge = false;
				OrderDto orderDto = XmlSerializerHelper.Deserialize<OrderDto>(commandResult.Value);
				OrderNew.SavedMultiAllowed = PosStateAllowedMultiOrder(orderDto.PosState);
				if (orderDto.GroupOrderData != null)
				{
					if (!OrderNew.IsGuidEqual(orderDto.GroupOrderData.OrderId.ToString()))
					{
						lastOrderGuid = orderDto.GroupOrderData.OrderId.ToString();
						lastOrderNumber = orderDto.GroupOrderData.OrderNumber;
					}
					else
					{
						canMerge = true;
					}
				}
				else if (!OrderNew.IsGuidEqual(orderDto.Id.ToString()))
				{
					lastOrderGuid = orderDto.Id.ToString();
					lastOrderNumber = orderDto.OrderNumber;
				}
				else
				{
					canMerge = true;
				}

				if (OrderNew.SavedMultiAllowed && !canMerge)
				{
					Function = "CheckIfMultiOrderAllowed " + lastOrderGuid;
					ComponentState = ControllerStates.CallModel;
				}
				else
				{
					ShowError(InternalMessage.MultiOrderAddAfterSave);
				}
			}
			else
			{
				ShowError(InternalMessage.MainOrderMissing);
			}
		}

		/// <summary>
		/// Combo lists are rebuilt only when LoadNewComboData reports a change. The windows in
		/// DontUpdateAfterNewCombos return straight to waiting, so no redraw is triggered.
		/// </summary>
		public void GetAvailableComboResult(CommandResult commandResult)
		{
			if (commandResult.CommandResultType == CommandResultTypes.Ok)
			{
				ComboDto[] combos = XmlSerializerHelper.Deserialize<ComboDto[]>(commandResult.Value);
				bool processCombos = this.ProductsAndCombos.LoadNewComboData(combos);

				if (processCombos)
				{
					this.ProcessProductsAndCombos();
					if (DontUpdateAfterNewCombos(WindowState))
					{
						ComponentState = ControllerStates.WaitForNotificationOrUserAction;
					}
					else
					{
						ComponentState = ControllerStates.UpdateView;
					}
				}
			}
			else
			{
				Log.Warn("Ошибка получения комбо.");
			}
		}

		private static bool DontUpdateAfterNewCombos(WindowState windowState)
		{
			return windowState switch
			{
				WindowState.LocatorNum => true,
				WindowState.ManagerApprove => true,
				WindowState.GetCashierNumber => true,
				WindowState.UnBlockedCheckout => true,
				WindowState.StornoSelectOrderMinSum => true,
				WindowState.StornoSelectOrderMaxSum => true,
				WindowState.PrintChequeSelectOrderNum => true,
				WindowState.PrintChequeSelectOrderMinSum => true,
				WindowState.PrintChequeSelectOrderMaxSum => true,
				_ => false,
			};
		}

		/// <summary>
		/// Finds the order by id in the previous list and takes the photo at the same index. It
		/// succeeds only when both lists reach that index, because the photo list can be shorter.
		/// </summary>
		public bool IsPhotoExist(string guid, out string photo)
		{
			photo = string.Empty;
			int i = 0;
			while (i < DriveThruScreen.oldOrders.Count && DriveThruScreen.oldOrders[i].Id.ToString() != guid)
			{
				i++;
			}
			bool result = i < DriveThruScreen.oldOrders.Count && i < DriveThruScreen.oldPhotos.Count;
			if (result)
			{
				photo = DriveThruScreen.oldPhotos[i];
			}
			return result;
		}

		/// <summary>
		/// The current lists become the old ones, so photos fetched earlier can be reused by id.
		/// Orders without a total timestamp, and orders that fail to load, are skipped and counted.
		/// Each kept order is rendered as Finished to build its receipt text.
		/// </summary>
		public void GetAutoOrdersResult(CommandResult commandResult)
		{
			this.WorkingTimestampService.ResetAll();
			DriveThruScreen.oldOrders = DriveThruScreen.orders;
			DriveThruScreen.oldPhotos = DriveThruScreen.photos;
			DriveThruScreen.receipts = new List<string>();
			DriveThruScreen.orders = new List<OrderDto>();
			DriveThruScreen.photos = new List<string>();
			if (!DriveThruScreen.saveOffset)
			{
				DriveThruScreen.offset = 0;
			}
			if (commandResult.CommandResultType == CommandResultTypes.Ok)
			{
				OrderDto[] autoOrders = XmlSerializerHelper.Deserialize<OrderDto[]>(commandResult.Value);
				int skipped = 0;
				foreach (OrderDto autoOrder in autoOrders)
				{
					if (!string.IsNullOrEmpty(autoOrder.TotalTimeStamp))
					{
						string checkString = string.Empty;
						string result = string.Empty;
						try
						{
							OrderNew orderNew = new OrderNew(this);
							orderNew.InternalOrder.Guid = autoOrder.Id.ToString();
							orderNew.InternalOrder.OrderNum = autoOrder.OrderNumber;
							orderNew.OrderType = OrderTypes.TakeOut;
							orderNew.Load(ProductsAndCombos, autoOrder, reloadPromo: true, commandAllowed: false, ref checkString, ref AdditionalScreen, out _, out result);
							orderNew.State = OrderState.Finished;
							orderNew.UpdateReceiptLines(orderNew.State == OrderState.Sales, false, null, ref orderNew.ComboSelected, ref orderNew.Selected);
							DriveThruScreen.receipts.Add(orderNew.GetReceiptLines());
							DriveThruScreen.orders.Add(autoOrder);
						}
						catch (Exception e)
						{
							Log.Error(e, "ControllerComponent:GetAutoOrdersResult. Ошибка обработки заказа {@OrderNumber}. Error: {@ErrorMessage}", autoOrder.OrderNumber, e.Message);
							skipped++;
						}
					}
					else
					{
						Log.Error("Заказ из GetAutoOrders не содержит TotalTimeStamp. orderId: {@OrderId}", autoOrder.OrderNumber);
						skipped++;
					}
				}

				if (skipped > 0)
				{
					Log.Error("Несколько заказов: {@Skipped} не загружены.", skipped);
				}

				if (DriveThruScreen.saveOffset)
				{
					// Keeps a saved page in range by stepping back one page of four. For example,
					// offset 8 with 5 orders drops to 4 and stays there, because 4 is less than 5.
					while (DriveThruScreen.offset >= DriveThruScreen.orders.Count && DriveThruScreen.offset >= 4)
					{
						DriveThruScreen.offset -= 4;
					}
				}
				DriveThruScreen.notifiedCount = DriveThruScreen.orders.Count.ToString();
				ComponentState = ControllerStates.UpdateView;
				// An empty queue shows its error only once; ZeroCount then stays Zero until a
				// manual refresh or exit sets it back to NonZero.
				if (DriveThruScreen.orders.Count == 0 && DriveThruScreen.ZeroCount == DriveThruScreen.ZeroShow.NonZero)
				{
					ShowError(InternalMessage.NoOrdersInPaymentQueue);
					DriveThruScreen.ZeroCount = DriveThruScreen.ZeroShow.Zero;
				}
				else
				{
					DriveThruScreen.ZeroCount = DriveThruScreen.ZeroShow.NonZero;
					// Photos are copied in order until the first one that is missing. That order's
					// photo is then requested, but only if the photo service is active and its
					// circuit breaker allows a request.
					for (DriveThruScreen.getPhotoIndex = 0; DriveThruScreen.getPhotoIndex < DriveThruScreen.orders.Count; DriveThruScreen.getPhotoIndex++)
					{
						if (!IsPhotoExist(DriveThruScreen.orders[DriveThruScreen.getPhotoIndex].Id.ToString(), out string photo))
						{
							break;
						}
						DriveThruScreen.photos.Add(photo);
					}
					Function = string.Empty;
					if (DriveThruScreen.getPhotoIndex < DriveThruScreen.orders.Count && this.PhotoServiceCircuitBreaker.CanMakeRequest() && Settings.Common.IsPhotoServiceActive)
					{
						Function = "GetPhoto " + DriveThruScreen.orders[DriveThruScreen.getPhotoIndex].Id + "\n";
						ComponentState = ControllerStates.CallModel;
					}
				}
			}
			else
			{
				IsAutoOrdersGetAttempt = true;
				ShowConfirmMessage(InternalMessage.OrderQueueUnavailableRetry);
			}
		}

		/// <summary>
		/// Builds a temporary order from the selected mobile order, removes all items, and returns
		/// the delete command with deletion of the external payment. The current OrderNew is not
		/// changed.
		/// </summary>
		public string CancelMobileOrder()
		{
			OrderDto orderDto = MobileOrdersService.GetSelectedMobileOrder();
			string checkString = string.Empty;
			OrderNew orderNew = new OrderNew(this);
			orderNew.InternalOrder.Guid = orderDto.Id.ToString();
			orderNew.InternalOrder.OrderNum = orderDto.OrderNumber;
			orderNew.OrderType = OrderTypes.TakeOut;
			orderNew.State = OrderState.Finished;
			orderNew.Load(ProductsAndCombos, orderDto, reloadPromo: true, commandAllowed: false, ref checkString, ref AdditionalScreen, out _, out _);
			orderNew.UpdateReceiptLines(orderNew.State == OrderState.Sales, false, null, ref orderNew.ComboSelected, ref orderNew.Selected);
			orderNew.DeleteAllItems(out _);
			return orderNew.DeleteOrder(deleteExternalPayment: true);
		}

		/// <summary>
		/// Records whether the current order can host further orders, and which order later orders
		/// attach to: its main order if it has one, otherwise itself.
		/// </summary>
		public void SaveOrderIdForMultiOrder()
		{
			OrderNew.SavedMultiAllowed =
				!OrderNew.IsPosInWriteOffMode &&
				!OrderNew.IsEmployeeFood &&
				!OrderNew.IsStornoProducts &&
				!OrderNew.SkipCar && !OrderNew.IsNonFiscalPaymentMode;
			if (string.IsNullOrEmpty(OrderNew.InternalOrder.MainOrderGuid))
			{
				lastOrderGuid = OrderNew.InternalOrder.Guid;
				lastOrderNumber = OrderNew.InternalOrder.OrderNum;
			}
			else
			{
				lastOrderGuid = OrderNew.InternalOrder.MainOrderGuid;
				lastOrderNumber = (int)OrderNew.InternalOrder.MainOrderNumber;
			}
		}

		/// <summary>
		/// Drops the write-off reason unless the mode uses it. Write-off only redraws the lines.
		/// Outsource discount sets its price category. A drive-thru order on a non-payment terminal
		/// takes a photo when allowed. Every other path, including photo fallback, continues with
		/// the pending user action.
		/// </summary>
		private void CreateOrderAction()
		{
			if (!IsWriteOffMode && !IsNonFiscalPaymentMode)
			{
				OrderNew.WriteOffReason = string.Empty;
			}

			if (IsWriteOffMode)
			{
				OrderNew.UpdateReceiptLines(OrderNew.State == OrderState.Sales, false, null, ref OrderNew.ComboSelected, ref OrderNew.Selected);
			}
			else if (OrderNew.IsOutsourceDiscountMode)
			{
				Function = OrderNew.GetSetPriceCategoryCommand(Settings.PriceCategories.OutsourceDinner);
				ComponentState = ControllerStates.CallModel;
			}
			else if (OrderNew.DriveThruLogic.IsActive()
			         && !OrderNew.DriveThruLogic.IsPaymentTerminal()
			         && !OrderNew.SkipCar)
			{
				if (this.PhotoServiceCircuitBreaker.CanMakeRequest())
				{
					if (Settings.Common.IsPhotoServiceActive)
					{
						Function = "TakePhoto " + OrderNew.InternalOrder.Guid + "\n";
						ComponentState = ControllerStates.CallModel;
					}
					else
					{
						ProcessPosUserAction();
					}
				}
				else
				{
					Log.Error("Taking a photo is not allowed for now. The previous call of the PhotoService failed. Make sure that the PhotoService is available.");
					ProcessPosUserAction();
				}
			}
			else
			{
				ProcessPosUserAction();
			}
		}

		/// <summary>
		/// Rebuilt in full each time as one product number per line, listing products whose
		/// modifiers fail the stop-list check.
		/// </summary>
		private void AdditionalStopProducts(ProductDto[] products)
		{
			AdditionalStopProductsList = string.Empty;
			StopListChecks stopListChecks = new StopListChecks(StopListService.StoppedButAvailableProducts);
			foreach (ProductDto product in products)
			{
				if (!stopListChecks.CheckProductModificators(product.ModifiersData))
				{
					AdditionalStopProductsList = AdditionalStopProductsList + product.Number + "\n";
				}
			}
		}

		private void ProcessPosCallResult()
		{
			Window.ProcessPosCallResult();
		}

		/// <summary>
		/// Status 2 is the value GetSalesErrorMessage reports as an exceeded cash session. Setting
		/// AutoShiftDayFr lets the shift be closed automatically.
		/// </summary>
		public void ShowCashRegisterShiftExceedError()
		{
			CashTerminalData.CashRegisterStatus = 2;
			SerializedTerminalData = XmlSerializerHelper.Serialize(CashTerminalData);
			AutoShiftDayFr = true;
			ShowError(InternalMessage.PaymentErrorCashShiftExceededLong);
		}

		/// <summary>
		/// Places the employee food screen under the error without saving a level, so dismissing
		/// the error returns to that screen.
		/// </summary>
		public void ShowEmployeeFoodError(string message)
		{
			ChangeScreen("ЕдаДляСотр", WindowState, false);
			ShowError(message);
		}

		/// <summary>
		/// Joins the base error, the optional detail and the retry hint with spaces, then trims.
		/// For example, with isNeedShow false the result is only the base text and the retry hint.
		/// </summary>
		public string CreatePaymentErrorMessage(bool isNeedShow, string errorMessageFromCommandController)
		{
			string message = InternalMessage.PaymentError;
			if (isNeedShow && !string.IsNullOrEmpty(errorMessageFromCommandController))
			{
				message = message + " " + errorMessageFromCommandController;
			}
			message = message + " " + InternalMessage.RetryPayment;
			return message.Trim();
		}

		/// <summary>
		/// Closes the order locally. It clears the approved limits on all three workers, the
		/// write-off choice, the auto-shift mode, multi-order and the modifier lists, and returns
		/// to Normal mode.
		/// </summary>
		public void FinishOrder()
		{
			OrderNew.SetFinishedState();
			this.OrderMaxQuantityWorker.ResetLastApprovedCounter();
			this.OrderMaxPriceWorker.ResetLastApprovedLimit();
			this.OrderDeletionQuantityWorker.ResetLastApprovedCounter();
			WriteOffPaymentTypeSelected = string.Empty;
			BeforeAutoShiftDayFunction = string.Empty;
			IsAutoShiftDayFrMode = false;
			CashWorkingMode = CashWorkingModes.Normal;
			MultiOrder = false;
			PromoDto.Clear();
			ModificatorsDto.Clear();
		}

		public void ExitEmployeeFoodMode()
		{
			CashWorkingMode = CashWorkingModes.Normal;
			OrderNew.IsEmployeeFood = false;
			WriteOffPaymentTypeSelected = string.Empty;
			ResetScreens();
		}

		public void ExitDeliveryMode()
		{
			CashWorkingMode = CashWorkingModes.Normal;
			OrderNew.IsDeliveryOrder = false;
			ResetScreens();
		}

		/// <summary>
		/// An Ok "True" result clears the approved limits, restores the held action, and closes the
		/// approval window. The action then runs again through the combo proposal or Window. An Ok
		/// result that is not "True" changes nothing. A failed result drops the held action and
		/// shows an error without saving, so dismissing it returns to the screen that was under
		/// approval.
		/// </summary>
		public void ProcessAuthResult(CommandResult commandResult)
		{
			if (commandResult.CommandResultType == CommandResultTypes.Ok)
			{
				if (commandResult.Value == "True")
				{
					this.OrderMaxQuantityWorker.Approved();
					this.OrderMaxPriceWorker.Approved();
					ControllerUserAction = ActionWithManagerPermissions;
					ActionWithManagerPermissions = string.Empty;
					if (ControllerUserAction != null && ControllerUserAction.StartsWith("DeliveryNumberEntered"))
					{
						OrderNew.DeliveryInfo.ApproveByManager();
					}
					if (NeedManagerAuthAfterRestorePos)
					{
						NeedManagerAuthAfterRestorePos = false;
					}
					ShowPreviousScreen();

					if (this.Is_ComboPossible())
					{
						ShowConfirmMessage(this.AutoCombos.GetConfirmationText(this.OrderNew.InternalOrder.GetPriceCategory()));
					}
					else
					{
						this.ProcessPosUserAction();
					}
				}
			}
			else
			{
				if (IsDeliveryMode && OrderNew.DeliveryInfo.State == DeliveryOrderStates.ExternalNumberEntered)
				{
					OrderNew.DeliveryInfo.IsManagerAuthError = true;
				}
				ActionWithManagerPermissions = string.Empty;
				string message = Settings.ManagerAuthorization.ManagerAuthorizationMethod == AuthorizationTypes.Login ? InternalMessage.InvalidUserIdOrPin : InternalMessage.InvalidCard;
				ShowError(message, false);
			}
		}

		/// <summary>
		/// On approval the held command sequence is sent. On failure the saved order and cursor are
		/// reloaded, the deletion count is rolled back, and the error replaces the approval window.
		/// </summary>
		public void ProcessDeletionAuthResult(CommandResult commandResult)
		{
			if (commandResult.CommandResultType == CommandResultTypes.Ok)
			{
				if (commandResult.Value == "True")
				{
					this.OrderDeletionQuantityWorker.Approved();
					ShowPreviousScreen();
					Function = BeforeAuthFunction;
					BeforeAuthFunction = string.Empty;
					ComponentState = ControllerStates.CallModel;
				}
			}
			else
			{
				ProcessOrderLoad(RestorePreviousOrder(), false);
				DeletionCountHelper.AbortDeletion();
				BeforeAuthFunction = string.Empty;
				string message = Settings.ManagerAuthorization.ManagerAuthorizationMethod == AuthorizationTypes.Login ? InternalMessage.InvalidUserIdOrPin : "Некорректная карта";
				ShowError(message, false);
			}
		}

		/// <summary>
		/// Results that arrive outside WaitForCallResult are logged and ignored.
		/// </summary>
		public void InputCallResultAction()
		{
			this.Log.Debug("Получено сообщение CallResult из ModelComponent.");
			this.perfActLog.LogActionGuid(this.ActionGuid, "BusinessLogicControllerComponent.InputCallResultAction", nameof(InputCallResultAction));
			if (this.ComponentState == ControllerStates.WaitForCallResult)
			{
				this.ProcessPosCallResult();
			}
			else
			{
				this.Log.Warn("Лишний ответ от плагина");
			}
			Log.Trace("Состояние при завершении действия: {0}", ComponentState);
		}

        /// <summary>
        /// Checks run in order and the first match wins. Missing cashier login on a usable register
        /// comes first, then status 0, then status 2, then a missing status or no register. The
        /// generic sale-impossible text is the fallback.
        /// </summary>
        public string GetSalesErrorMessage()
        {
            string message = InternalMessage.SaleImpossible;
            if (!CashTerminalData.IsCashierLogged
                && (CashTerminalData.CashRegisterStatus == 1 || !CashTerminalData.IsConfigWithCashRegister))
            {
                message = InternalMessage.RegisterCashierFirst;
            }
            else if (CashTerminalData.CashRegisterStatus == 0)
            {
                message = InternalMessage.CashRegisterClosed;
            }
            else if (CashTerminalData.CashRegisterStatus == 2)
            {
                message = InternalMessage.CannotCreateOrderCashSessionExceeded;
            }
            else if (!CashTerminalData.CashRegisterStatus.HasValue 
                     || !CashTerminalData.IsConfigWithCashRegister)
            {
                message = InternalMessage.CannotCreateOrderFiscalPrinterUnavailable;
            }
            return message;
        }

		/// <summary>
		/// The combo timer is handled only between orders, in the waiting state, and after
		/// initialisation has finished.
		/// </summary>
		public bool InputComboTimerCondition()
		{
			if (OrderNew != null)
			{
				if (OrderNew.State == OrderState.New || OrderNew.State == OrderState.Finished)
				{
					if (ComponentState == ControllerStates.WaitForNotificationOrUserAction)
					{
						return !InitializationNeed;
					}
				}
			}
			return false;
		}

		public void InputComboTimerAction()
		{
			Log.Debug("Получено сообщение InputComboTimer из ComboTimerComponent");
			if (isFirstComboTick)
			{
				isFirstComboTick = false;
			}
			else
			{
				Function = "GetAvailableCombo ";
				ComponentState = ControllerStates.CallModel;
			}
		}

		public string FindPhoto()
		{
			string result = string.Empty;
			if (OrderNew != null)
			{
				result = OrderNew.FindPhoto();
			}
			return result;
		}

		/// <summary>
		/// Assumes OrderNew exists, so it should be called only after InitPos.
		/// </summary>
		public bool IsSpecialMode()
		{
			return IsWriteOffMode || IsRefundByProductMode || IsEmployeeFoodMode || OrderNew.IsOutsourceDiscountMode
			       || OrderNew.IsDeliveryOrder || IsNonFiscalPaymentMode;
		}

		/// <summary>
		/// Rules in each list run in order and stop at the first failure. A null failure action
		/// rejects silently. The three "Сдел…Комбо" keys share one list instance.
		/// </summary>
		private void InitValidationRules()
		{
			string managerMenuDeniedMessage = "Существует активный заказ.\nСначала произведите оплату или отправьте заказ в память.";
			validationMethods[$"Screen {Windows.Id.МенюМенедж}"] = new List<ValidationRule>
			{
				new ValidationRule(NOT_ActiveOrderRule, () => ShowError(managerMenuDeniedMessage)),
				new ValidationRule(NOT_EmployeeFoodModeRule, () => ShowError(managerMenuDeniedMessage)),
				new ValidationRule(NOT_StornoProductModeRule, () => ShowError(managerMenuDeniedMessage))
			};
			validationMethods["ПостКассир"] = new List<ValidationRule>
			{
				new ValidationRule(IS_CashRegisterInitializedRule, () => ShowError(InternalMessage.CashRegisterNotInitialized)),
				new ValidationRule(IS_CashRegisterOpenRule, () => ShowError(InternalMessage.CashRegisterNotOpened)),
				new ValidationRule(NOT_CashierLoggedRule, () => ShowError(InternalMessage.CashierAlreadyRegistered))
			};
			validationMethods["СнятКассир"] = new List<ValidationRule>
			{
				new ValidationRule(IS_CashierLoggedRule, () => ShowError(InternalMessage.CashierAlreadyUnregistered))
			};
			validationMethods["ОткрДняВФР"] = new List<ValidationRule>
			{
				new ValidationRule(IS_CashRegisterClosedRule, () => ShowError(InternalMessage.FiscalDayAlreadyOpened))
			};
			validationMethods["ЗакрДняВФР"] = new List<ValidationRule>
			{
				new ValidationRule(NOT_CashierLoggedRule, () => ShowError(InternalMessage.CannotCloseCashRegister))
			};
			validationMethods["ВозмЗак"] = new List<ValidationRule>
			{
				new ValidationRule(IS_CashRegisterOpenRule, () => ShowError(InternalMessage.CashRegisterClosed)),
				new ValidationRule(IS_CashierLoggedRule, () => ShowError(InternalMessage.RegisterCashierFirst))
			};
			validationMethods["ПечКопЧек"] = new List<ValidationRule>
			{
				new ValidationRule(IS_CashRegisterOpenRule, () => ShowError(InternalMessage.CashRegisterClosed)),
				new ValidationRule(IS_CashierLoggedRule, () => ShowError(InternalMessage.RegisterCashierFirst))
			};
			validationMethods["ВозмПоПрод"] = new List<ValidationRule>
			{
				new ValidationRule(IS_CashRegisterOpenRule, () => ShowError(InternalMessage.CashRegisterClosed)),
				new ValidationRule(IS_CashierLoggedRule, () => ShowError(InternalMessage.RegisterCashierFirst))
			};
			validationMethods["Списан"] = new List<ValidationRule>
			{
				new ValidationRule(IS_CashRegisterOpenRule, () => ShowError(InternalMessage.CashRegisterClosed)),
				new ValidationRule(IS_CashierLoggedRule, () => ShowError(InternalMessage.RegisterCashierFirst))
			};
			validationMethods["НефискальныйРежим"] = new List<ValidationRule>
			{
				new ValidationRule(IS_CashRegisterOpenRule, () => ShowError(InternalMessage.CashRegisterClosed)),
				new ValidationRule(IS_CashierLoggedRule, () => ShowError(InternalMessage.RegisterCashierFirst))
			};
			List<ValidationRule> checkSaleOrder = new List<ValidationRule>
			{
                new ValidationRule(IS_OrderStateSalesRule, () => ShowError(InternalMessage.NoActiveOrderForAction))
            };
			validationMethods["СделМалКомбо"] = checkSaleOrder;
			validationMethods["СделСтКомбо"] = checkSaleOrder;
			validationMethods["СделБлКомбо"] = checkSaleOrder;
			validationMethods["ОбедСоСкидкой"] = new List<ValidationRule>
			{
				new ValidationRule(IS_CashierLoggedRule, () => ShowError(InternalMessage.CashRegisterClosed))
			};
			validationMethods["ИтогЗл"] = new List<ValidationRule>
			{
				new ValidationRule(IS_OrderStateSalesRule, null),
				new ValidationRule(IS_Promo_Allow, () => ShowError(InternalMessage.QrCodeProcessingWait)),
				new ValidationRule(IS_AnyPositionAdded, null),
				new ValidationRule(IS_Subtotal_Allowed, ShowSauceError),
				new ValidationRule(IS_ReceiptPriceCorrect, ShowReceiptPriceError)
			};
			validationMethods["ИтогНаВын"] = new List<ValidationRule>
			{
				new ValidationRule(IS_OrderStateSalesRule, null),
				new ValidationRule(IS_Promo_Allow, () => ShowError(InternalMessage.QrCodeProcessingWait)),
				new ValidationRule(IS_AnyPositionAdded, null),
				new ValidationRule(IS_Subtotal_Allowed, ShowSauceError),
				new ValidationRule(IS_ReceiptPriceCorrect, ShowReceiptPriceError)
			};
			validationMethods["ИтогДоставка"] = new List<ValidationRule>
			{
				new ValidationRule(IS_OrderStateSalesRule, null),
				new ValidationRule(IS_Promo_Allow, () => ShowError(InternalMessage.QrCodeProcessingWait)),
				new ValidationRule(IS_AnyPositionAdded, null),
				new ValidationRule(IS_Subtotal_Allowed, ShowSauceError)
			};
			validationMethods["УдалЗаказНижн"] = new List<ValidationRule>
			{
				new ValidationRule(IS_OrderStateSalesRule, () => ShowError(InternalMessage.NoActiveOrderForDeletion)),
				new ValidationRule(IS_Promo_Allow, () => ShowError(InternalMessage.QrCodeProcessingWait)),
				new ValidationRule(IS_AnyPositionAdded, null)
			};
		}

		/// <summary>
		/// Both "Screen" spellings of the manager menu action use one key; every other action must
		/// match a key exactly. Actions without rules always pass.
		/// </summary>
		private bool IsValid()
		{
			string key = ControllerUserAction;
			if (ControllerUserAction.IndexOf($"Screen {Windows.Id.МенюМенедж}") == 0 ||
				ControllerUserAction.IndexOf($"Screen screenName:{Windows.Id.МенюМенедж}") == 0)
			{
				key = $"Screen {Windows.Id.МенюМенедж}";
			}

			if (!validationMethods.TryGetValue(key, out var value))
			{
				return true;
			}

			var checkFailed = value.FirstOrDefault(x => !(bool)x.ValidationFunction.DynamicInvoke());
			if (checkFailed != null)
			{
				checkFailed.FalseResultAction?.Invoke();
				Log.Warn("Функция запрещена.");
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// True when the register has reported a status, or when no register is configured.
		/// </summary>
		private bool IS_CashRegisterInitializedRule()
		{
			return CashTerminalData.CashRegisterStatus.HasValue || !CashTerminalData.IsConfigWithCashRegister;
		}

		private bool IS_CashRegisterOpenRule()
		{
			return CashTerminalData.CashRegisterStatus == 1 || !CashTerminalData.IsConfigWithCashRegister;
		}

		/// <summary>
		/// Only status 0 counts as closed; a missing status fails.
		/// </summary>
		private bool IS_CashRegisterClosedRule()
		{
			return CashTerminalData.CashRegisterStatus == 0;
		}

		private bool IS_CashierLoggedRule()
		{
			return CashTerminalData.IsCashierLogged;
		}

		private bool IS_OrderStateSalesRule()
		{
			return OrderNew.State == OrderState.Sales;
		}

		private bool NOT_CashierLoggedRule()
		{
			return !CashTerminalData.IsCashierLogged;
		}

		private bool NOT_ActiveOrderRule()
		{
			return OrderNew.State == OrderState.New || OrderNew.State == OrderState.Finished;
		}

		private bool NOT_EmployeeFoodModeRule()
		{
			return !IsEmployeeFoodMode;
		}

		private bool NOT_StornoProductModeRule()
		{
			return !IsRefundByProductMode;
		}

		/// <summary>
		/// An order counts as started if it has items, printed items, a skipped car, a locator, a
		/// QR or card comment, or a loyalty promo.
		/// </summary>
		private bool IS_AnyPositionAdded()
		{
			return OrderNew.InternalOrder.Items.Count > 0
				|| OrderNew.InternalOrder.PrintedItems.Count > 0
				|| OrderNew.SkipCar
				|| !String.IsNullOrEmpty(OrderNew.InternalOrder.LocatorNum)
				|| OrderNew.InternalOrder.QrComment
				|| OrderNew.InternalOrder.CardComment
				|| OrderNew.InternalOrder.Promos.Any(x => x.IsLoyalty);
		}

		private bool IS_Subtotal_Allowed()
		{
			return OrderNew.IsSubtotalAllowed();
		}

		private bool IS_ReceiptPriceCorrect()
		{
			return OrderNew.ReceiptTotal != 0;
		}

		private bool IS_Promo_Allow()
		{
			return !OrderNew.IsPromoActive();
		}

		/// <summary>
		/// Offered only for the exact total actions "ИтогЗл" and "ИтогНаВын", outside special
		/// modes, and when proposals are enabled. On a match the action is stored in
		/// ComboPossibleCommand so it can continue after the user answers.
		/// </summary>
		private bool Is_ComboPossible()
		{
			bool isPossible = false;
			if (Settings.Common.ComboAutoAssemblingProposalEnabled && !IsSpecialMode())
			{
				if (ControllerUserAction == "ИтогЗл" || ControllerUserAction == "ИтогНаВын")
				{
					OrderNew.ListItems(AutoCombos);
					isPossible = AutoCombos.SearchCombos();
					if (isPossible)
					{
						ComboPossibleCommand = ControllerUserAction;
					}
				}
			}
			return isPossible;
		}

		/// <summary>
		/// Works only in Sales. If the subtotal produces commands they are sent; otherwise the
		/// service selection opens directly. The payment timer starts in both cases.
		/// </summary>
		public void ProcessDeliveryTotalButton()
		{
			if (OrderNew.State != OrderState.Sales)
			{
				return;
			}

			Function += OrderNew.SubTotalDelivery();
			if (!string.IsNullOrEmpty(Function))
			{
				ComponentState = ControllerStates.CallModel;
			}
			else
			{
				ChangeScreen(@"ВыборСлужбыДоставки", WindowState.Function, true);
				ComponentState = ControllerStates.UpdateView;
			}
			this.WorkingTimestampService.MarkPaymentBeginningTime();
		}

		/// <summary>
		/// Without an open order, delivery mode is left locally. An open order has its items and
		/// the order deleted and is finished. The delivery state always goes back to None.
		/// </summary>
		public void ProcessDeliveryCancelButton()
		{
			if (IsDeliveryMode)
			{
				if (OrderNew.State == OrderState.Finished || OrderNew.State == OrderState.New)
				{
					ExitDeliveryMode();
					OrderNew.UpdateReceiptLines(OrderNew.State == OrderState.Sales, false, null, ref OrderNew.ComboSelected, ref OrderNew.Selected);
					ComponentState = ControllerStates.UpdateView;
				}
				else
				{
					if (OrderNew.State == OrderState.Sales || OrderNew.State == OrderState.SubTotal)
					{
						OrderNew.DeleteAllItems(out Function);
					}
					Function = OrderNew.DeleteOrder(false);
					FinishOrder();
					ComponentState = ControllerStates.CallModel;
				}
				OrderNew.DeliveryInfo.State = DeliveryOrderStates.None;
			}
			else
			{
				ComponentState = ControllerStates.UpdateView;
			}
		}

		/// <summary>
		/// Two passes: the first stores the number after the "|" and asks for a manager;
		/// ProcessAuthResult marks approval and runs the action again, and the second pass sends
		/// the operator, type and stored external number. An empty number shows an error.
		/// </summary>
		public void ProcessDeliveryNumber()
		{
			string[] commandWithArg = ControllerUserAction.Split('|');
			Function = string.Empty;
			ErrorMsg = string.Empty;
			if (string.IsNullOrEmpty(commandWithArg[1]))
			{
				ShowError(InternalMessage.OrderNumberCannotBeEmpty);
				return;
			}
			if (OrderNew.DeliveryInfo.IsApprovedByManager)
			{
				Function = OrderNew.SetDeliveryOperator(OrderNew.DeliveryInfo.DeliveryOperator.Name);
				Function += OrderNew.InternalOrder.ChangeOrderType(OrderNew.DeliveryInfo.DeliveryOrderType);
				OrderNew.OrderType = OrderNew.DeliveryInfo.DeliveryOrderType;
				Function += OrderNew.ChangeDeliveryOrderExternalNumber(OrderNew.DeliveryInfo.ExternalNumber);
				ComponentState = ControllerStates.CallModel;
			}
			else
			{
				OrderNew.DeliveryInfo.ExternalNumber = commandWithArg[1];
				OrderNew.DeliveryInfo.State = DeliveryOrderStates.ExternalNumberEntered;
				OrderNew.DeliveryInfo.IsManagerAuthError = false;
				SetManagerAuthText(InternalMessage.EnterManagerId);
				AuthManager();
			}
		}

		/// <summary>
		/// Any other action keeps the previous type, and the number entry screen is still opened.
		/// </summary>
		public void ProcessDeliveryOrderTypeSelection()
		{
			if (ControllerUserAction == "ДостТипКурьер")
			{
				OrderNew.DeliveryInfo.DeliveryOrderType = OrderTypes.DeliveryCourier;
			}
			else if (ControllerUserAction == "ДостТипСамовывоз")
			{
				OrderNew.DeliveryInfo.DeliveryOrderType = OrderTypes.DeliveryPickup;
			}

			ChangeScreen(@"ДостВводНомераЗаказа", WindowState.DeliveryOrderNumber, true);
			ComponentState = ControllerStates.UpdateView;
		}

		/// <summary>
		/// Success redraws the lines and returns to the default screen. If the error window is
		/// still showing, RepeatDeliveryMode is set. The order is finished even when deletion
		/// failed.
		/// </summary>
		public void ProcessCancelNewDeliveryCommand(CommandResult commandResult)
		{
			if (commandResult.CommandResultType == CommandResultTypes.Ok)
			{
				OrderNew.UpdateReceiptLines(OrderNew.State == OrderState.Sales, false, null, ref OrderNew.ComboSelected, ref OrderNew.Selected);
				if (Screen != DefaultScreen)
				{
					ResetScreens();
				}
				if (IsDeliveryMode)
				{
					CashWorkingMode = CashWorkingModes.Normal;
					if (WindowState == WindowState.Error)
					{
						RepeatDeliveryMode = true;
					}
				}
			}
			else
			{
				ShowError(InternalMessage.DeliveryOrderDeletionError);
			}
			FinishOrder();
		}

		/// <summary>
		/// A warning asks the user to confirm, and any other failure shows an error. Only success
		/// finishes the order and resets the screens.
		/// </summary>
		public void ProcessPayDeliveryOrderCommand(CommandResult commandResult)
		{
			if (commandResult.CommandResultType == CommandResultTypes.Ok)
			{
				MultiOrder = false;
				AdditionalScreen = string.Empty;
				FinishOrder();
				Function = string.Empty;
				DeletionCountHelper.Reset();
				CashWorkingMode = CashWorkingModes.Normal;
				if (Screen != DefaultScreen)
				{
					ResetScreens();
				}
				ComponentState = ControllerStates.UpdateView;
			}
			else if (commandResult.CommandResultType == CommandResultTypes.Warning)
			{
				ShowConfirmMessage(commandResult.WarningMessage);
			}
			else
			{
				string message = "Ошибка сохранения заказа заказа.\nЗаказ не сохранен!";
				ShowError(message);
			}
		}

		public void ProcessDeliveryOrderPrePayCommandResult(CommandResult commandResult)
		{
			if (commandResult.CommandResultType == CommandResultTypes.Ok)
			{
				Function = OrderNew.PayDeliveryOrder(OrderNew.DeliveryInfo.DeliveryOperator.Name);
				ComponentState = ControllerStates.CallModel;
			}
			else if (commandResult.CommandResultType == CommandResultTypes.Warning)
			{
				ShowConfirmMessage(commandResult.WarningMessage);
			}
			else
			{
				string message = "Ошибка обработки заказа доставки.\nЗаказ не сохранен!";
				ShowError(message);
			}
		}
		
		/// <summary>
		/// Each tick checks the menu timeout and the DT runner button timeout. Either one can
		/// unwind screens or redraw.
		/// </summary>
		public void InputTickerAction()
		{
			DateTime currentDate = DateTime.Now;
			if (CheckMenuTimeout(currentDate))
			{
				ShowPreviousScreenUntilFirst();
			}
			if (this.DtRunnerButtonState.IsButtonTimeoutExpired())
			{
				this.DtRunnerButtonState.UnblockButton();
				ComponentState = ControllerStates.UpdateView;
			}
		}

		/// <summary>
		/// Pops until the stack is empty, which leaves the bottom saved screen showing.
		/// </summary>
		private void ShowPreviousScreenUntilFirst()
		{
			while (ScreenNames.Count > 0)
			{
				ShowPreviousScreen();
			}
		}

		/// <summary>
		/// Pops the confirmation. If Tender is then showing, two more levels are popped, and the
		/// payments, the lock and the list refresh are all sent in one call.
		/// </summary>
		public void ReturnToOrdersListYes()
		{
			ConfirmOrderList = false;
			ShowPreviousScreen();
			if (WindowState == WindowState.Tender)
			{
				ShowPreviousScreen();
				ShowPreviousScreen();
				Function = OrderNew.RemovePayments();
				Function += OrderNew.DeletePaymentLock();
				Function += OrderNew.GetSavedAutoOrders(false);
				ComponentState = ControllerStates.CallModel;
			}
		}

		/// <summary>
		/// Queues the return to Sales and then leaves the total screen. A drive-thru list
		/// underneath is popped too, and the payment timer is reset once Products is reached.
		/// </summary>
		public void ReturnToEditFromTender()
		{
			Function = OrderNew.SetSalesStateBack();
			ShowPreviousScreen();
			if (WindowState == WindowState.DriveThru)
			{
				ShowPreviousScreen(true);
			}
			OrderNew.GetSauceOrModificators(out AdditionalScreen, out ChooseNames, out ModificatorsDto, out PromoDto);
			if (WindowState == WindowState.Products)
			{
				this.WorkingTimestampService.ResetPaymentBeginningTime();
			}
		}

		/// <summary>
		/// Times out only when a positive limit has passed since the last screen change and the
		/// window is a timeout-able menu. For example, with a 60-second limit, "МенюРаб" open for
		/// 61 seconds returns true.
		/// </summary>
		private bool CheckMenuTimeout(DateTime current)
		{
			if (Settings.Common.MenuTimeoutSeconds > 0 && (current - LastScreenChangeTime).TotalSeconds > Settings.Common.MenuTimeoutSeconds)
			{
				return IsInTimeoutableMenu(Screen, WindowState);
			}
			return false;
		}

		private static bool IsInTimeoutableMenu(string screen, WindowState windowState)
		{
			if (windowState == WindowState.Function)
			{
				return screen switch
				{
					@"МенюРаб" => true,
					@"МенюМенедж" => true,
					@"МенюТехПод" => true,
					@"ОтчетМен" => false,
					_ => false,
				};
			}
			return false;
		}

		/// <summary>
		/// A zero tender shows an error. Otherwise the write-off command is sent with the meal
		/// payment type, spaces replaced by "&amp;", and the tab number. The wait screen shows the
		/// tender divided by 100, so 12345 appears as 123.45.
		/// </summary>
		internal void PayEmployeeFoodTender()
		{
			if (EmployeeTabNumberData.Tender != 0)
			{
				ShowPreviousScreen();
				Function = OrderNew.AddWriteOffTender();
				WriteOffPaymentTypeSelected = Settings.PaymentTypes.EmployeeMealsPaymentTypeName;
				Function += " " + Settings.PaymentTypes.EmployeeMealsPaymentTypeName.Replace(" ", "&") + " " + EmployeeTabNumberData.TabNumber;
				this.WorkingTimestampService.ResetAll();
				ChangeScreen("WriteOffWait " + ((decimal)EmployeeTabNumberData.Tender / 100.0m).ToPriceText() + " Ожидание списания", WindowState.WriteOffWait, true);
				ComponentState = ControllerStates.CallModelAfterViewUpdate;

			}
			else
			{
				ErrorMsg = InternalMessage.NonZeroAmountRequired;
				ShowError(ErrorMsg);

			}
		}

		/// <summary>
		/// Pops the total screen, adds the non-fiscal tender for the selected type, and shows the
		/// receipt total divided by 100 on the wait screen before calling the model.
		/// </summary>
		internal void PayNonFiscalPaymentOrder()
		{
			ShowPreviousScreen();
			Function = OrderNew.AddNonFiscalTender(WriteOffPaymentTypeSelected);
			this.WorkingTimestampService.ResetAll();
			ChangeScreen("WriteOffWait " + ((decimal)OrderNew.ReceiptTotal / 100.0m).ToPriceText() + " Ожидание оплаты", WindowState.WriteOffWait, true);
			ComponentState = ControllerStates.CallModelAfterViewUpdate;
		}

		/// <summary>
		/// Only stores the flag and redraws; the view reads ShowCode.
		/// </summary>
		internal void ButtonShowHideCode(bool showCode)
		{
			ShowCode = showCode;
			ComponentState = ControllerStates.UpdateView;
		}
	}
}
