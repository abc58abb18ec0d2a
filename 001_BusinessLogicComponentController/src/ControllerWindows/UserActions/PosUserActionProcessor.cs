/*
 * Turns the POS user action text stored on the controller into a call on one of many button
 * handlers. The constructor builds a table from command word to handler, plus two sets: commands
 * that still need CheckAuthAndRestore after their handler runs, and prefixes that stand for whole
 * command families. ProcessPosUserAction first splits off a PaymentWait header line. It then cuts
 * the action down to its command word and looks that word up. If the word is not in the table, it
 * falls back to the complex window-state path or stores the raw text as the controller's pending
 * Function. After unknown or operational commands, CheckAuthAndRestore either defers through the
 * deletion check, switches the controller to CallModel, or reloads the previous order.
 */
using System.Collections.Generic;
using System.Linq;
using BusinessLogicComponent.Controller.ControllerButtons;

namespace BusinessLogicComponent.Controller.ControllerWindows.UserActions
{
    /// <summary>
    /// Обработка пользовательских действий POS
    /// </summary>
    public class PosUserActionProcessor
    {
        /// <summary>
        /// Passed to every handler built in FillActionsByCommand, and read and written directly by
        /// the dispatch methods through ControllerUserAction, Function, PaymentWait,
        /// BeforeAuthFunction and ComponentState.
        /// </summary>
        private readonly BusinessLogicControllerComponent controller;
        /// <summary>
        /// Used only for the two ButtonOk instances registered under "ОК" and "Нет".
        /// </summary>
        private readonly WindowBase windowBase;
        /// <summary>
        /// Injected rather than built here and registered as-is under "ОбедЗавтр", so that key runs
        /// the caller's own instance.
        /// </summary>
        private readonly ButtonLunchBreakfast buttonLunchBreakfast;
        /// <summary>
        /// Fallback for command words missing from the table; its IsWindowStateCheck decides
        /// whether the action goes to ProcessWindowStateCommand.
        /// </summary>
        private readonly PosUserComplexActions complexActions;
        /// <summary>
        /// Maps the word produced by PrepareCmdForSearch to the handler whose Action runs it.
        /// Several keys may point at one shared instance, while other keys get separate instances
        /// of the same class.
        /// </summary>
        private readonly Dictionary<string, IActionHandler> actionByCommand;
        /// <summary>
        /// Commands whose handler is followed by CheckAuthAndRestore, as unknown commands are.
        /// Every entry is also a key of actionByCommand, so membership only matters for commands
        /// the table finds.
        /// </summary>
        private readonly HashSet<string> operationalCommands;
        /// <summary>
        /// A command word starting with one of these is replaced by the prefix itself before
        /// lookup, so one entry serves every suffixed variant.
        /// </summary>
        private readonly HashSet<string> prefixes;

        /// <summary>
        /// Builds the dispatch table once. Controller.Settings, Settings.Common,
        /// MobileOrdersService and MultipleKitchenService are read during construction, so the
        /// controller must have them ready before this processor is created.
        /// </summary>
        public PosUserActionProcessor(BusinessLogicControllerComponent controller, WindowBase windowBase, 
            ButtonLunchBreakfast buttonLunchBreakfast, PosUserComplexActions posUserComplexActions) 
        {
            this.controller = controller;
            this.windowBase = windowBase;
            this.buttonLunchBreakfast = buttonLunchBreakfast;
            this.complexActions = posUserComplexActions;

            // All three collections are created before FillActionsByCommand, which writes into
            // each of them.
            actionByCommand = new Dictionary<string, IActionHandler>();
            operationalCommands = new HashSet<string>();
            prefixes = new HashSet<string>();

            // Runs last because it reads the windowBase and buttonLunchBreakfast fields assigned
            // above.
            FillActionsByCommand();
        }

        /// <summary>
        /// Registers every command word through the indexer, so a repeated key would silently
        /// replace the earlier handler instead of throwing. A key that must be followed by
        /// CheckAuthAndRestore is added to operationalCommands right after its handler. The prefix
        /// families are added to prefixes the same way.
        /// </summary>
        private void FillActionsByCommand()
        {
            // CheckForPaymentWaitFlag rewrites any action beginning with PaymentWait before
            // lookup, so this entry matches only when the rewritten action still begins with that
            // word.
            actionByCommand["PaymentWait"] = new ButtonPaymentWait(controller);
            actionByCommand["ModificatorsScreenClosed"] = new ButtonModificatorsScreenClosed(controller);
            actionByCommand["Screen"] = new ButtonScreen(controller);
            actionByCommand["UpdateScreen"] = new ButtonUpdateScreen(controller);
            actionByCommand["ЕдаДляСотр"] = new ButtonEatForEmployee(controller);
            actionByCommand["ОбедСоСкидкой"] = new ButtonOutsourceEat(controller);
            actionByCommand["Доставка"] = new ButtonDelivery(controller);
            actionByCommand["ОтменВводEFC"] = new ButtonCancelEfc(controller);
            actionByCommand["ОтменаДоставки"] = new ButtonCancelDelivery(controller);
            actionByCommand["Подсказка"] = new ButtonAdvice(controller);
            actionByCommand["ПодсказкаКидзКомбо"] = new ButtonAdviceKidsCombo(controller);
            actionByCommand["УдалЗаказНижн"] = new ButtonDeleteOrderUnder(controller);
            actionByCommand["ПоверхВсехОкон"] = new ButtonAlwaysOnTopSelect(controller);
            // The on and off keys get separate instances with identical arguments, so anything
            // telling them apart comes from what the handler reads at run time.
            actionByCommand["AlwaysOnTopOn"] = new ButtonAlwaysOnTop(controller);
            actionByCommand["AlwaysOnTopOff"] = new ButtonAlwaysOnTop(controller);
            actionByCommand["СинхВрем"] = new ButtonTimeSync(controller);
            actionByCommand["ОбнСотр"] = new ButtonEmployeeListUpdate(controller);
            actionByCommand["СчитЯвк"] = new ButtonReadTimeEntries(controller);
            actionByCommand["ОткрДняВФР"] = new ButtonOpenDay(controller);
            actionByCommand["ЗакрДняВФР"] = new ButtonCloseDay(controller);
            actionByCommand["УдалениеЗависшихЗаказов"] = new ButtonDeleteHungOrders(controller);
            actionByCommand["НефискальныйРежим"] = new ButtonNonFiscalMode(controller);
            actionByCommand["NonFiscalPaymentConfirmed"] = new ButtonNonFiscalPaymentConfirmed(controller);
            // Operational: CheckAuthAndRestore runs after this handler.
            operationalCommands.Add("NonFiscalPaymentConfirmed");
            // One instance serves both the exit and cancel keys, so any state it keeps is shared
            // between them.
            IActionHandler nonFiscalModeCancelAction = new ButtonNonFiscalModeCancel(controller);
            actionByCommand["НефискальныйРежимВыход"] = nonFiscalModeCancelAction;
            actionByCommand["НефискальныйРежимОтмена"] = nonFiscalModeCancelAction;
            actionByCommand["УпрСтопЛистПрод"] = new ButtonStopList(controller);
            actionByCommand["СверИтогБанк"] = new ButtonSessionCheck(controller);
            actionByCommand["Списан"] = new ButtonWriteOff(controller);
            actionByCommand["ВозмПоПрод"] = new ButtonRefundByProduct(controller);
            actionByCommand["ОткрДенЯщ"] = new ButtonCashRegisterOpenDrawer(controller);
            actionByCommand["ПостКассир"] = new ButtonOpenCashierSession(controller);
            actionByCommand["СнятКассир"] = new ButtonCloseCashierSession(controller);
            actionByCommand["ВозмЗак"] = new ButtonRefundByOrder(controller);
            actionByCommand["НазначГлавЭкр"] = new ButtonSetMainDisplay(controller);
            actionByCommand["ВыборКаналаПродаж"] = new ButtonSetOrderOrigin(controller);
            actionByCommand["SetOrderOriginTo"] = new ButtonSetOrderOriginTo(controller);
            // Operational, unlike "ВыборКаналаПродаж" just above.
            operationalCommands.Add("SetOrderOriginTo");
            actionByCommand["ПечКопЧек"] = new ButtonPrintChequeSearchChoice(controller);
            // The three runner keys each get their own instance of the same class.
            actionByCommand["РаннерАр"] = new ButtonDTRunnerCommandChoice(controller);
            actionByCommand["РаннерАрВкл"] = new ButtonDTRunnerCommandChoice(controller);
            actionByCommand["РаннерАрВыкл"] = new ButtonDTRunnerCommandChoice(controller);
            actionByCommand["Ошибка"] = new ButtonError(controller);
            actionByCommand["ДостСлужба"] = new ButtonDeliveryServiceSelection(controller);
            // Every command word starting with ДостСлужба is reduced to exactly this key by
            // PrepareCmdForSearch, so all such variants reach this handler.
            prefixes.Add("ДостСлужба");
            actionByCommand["ДостТипКурьер"] = new ButtonDeliveryOrderTypeSelection(controller);
            actionByCommand["ДостТипСамовывоз"] = new ButtonDeliveryOrderTypeSelection(controller);
            actionByCommand["DeliveryNumberEntered"] = new ButtonDeliveryNumberEntered(controller);
            // The injected instance, not a new one, so the caller and this table share one object.
            actionByCommand["ОбедЗавтр"] = buttonLunchBreakfast;
            actionByCommand["Локатор"] = new ButtonLocator(controller);
            actionByCommand["ОтменСпис"] = new ButtonWriteOffCancel(controller);
            actionByCommand["ОтменаСписания"] = new ButtonWriteOffCancel(controller);
            actionByCommand["ОтменаВозмещ"] = new ButtonStornoProductsCancel(controller);
            actionByCommand["СтатусЗагрузки"] = new ButtonLoadStateUI(controller);
            actionByCommand["ИстЗакВперед"] = new ButtonHistoryLP(controller);
            actionByCommand["ИстЗакНазад"] = new ButtonHistoryLP(controller);
            actionByCommand["ЭкранЛП"] = new ButtonHistoryLP(controller);
            actionByCommand["GetCashierInfo"] = new ButtonGetCashierInfo(controller);
            actionByCommand["RegisterCashier"] = new ButtonRegisterCashier(controller);
            actionByCommand["ManagerApprove"] = new ButtonManagerApprove(controller);
            actionByCommand["ManagerApproveCanceled"] = new ButtonManagerApproveCanceled(controller);
            actionByCommand["РазблКассу"] = new ButtonUnlockCashRegister(controller);
            actionByCommand["StornoOrderNumber"] = new ButtonStornoOrderNumber(controller);
            actionByCommand["StornoOrderSelected"] = new ButtonStornoOrderSelected(controller);
            actionByCommand["StornoSelectOrderMinSum"] = new ButtonStornoSelectOrderMinSum(controller);
            actionByCommand["StornoEnterOrderNum"] = new ButtonStornoEnterOrderNum(controller);
            actionByCommand["StornoSelectDate"] = new ButtonStornoSelectDate(controller);
            actionByCommand["StornoSelectOrderMaxSum"] = new ButtonStornoSelectOrderMaxSum(controller);
            actionByCommand["StornoClose"] = new ButtonStornoClose(controller);
            actionByCommand["StornoCloseWithError"] = new ButtonStornoCloseWithError(controller);
            actionByCommand["GetPastOrdersByParamsForPrint"] = new ButtonGetPastOrdersByParamsForPrint(controller);
            actionByCommand["GetPastOrdersByParams"] = new ButtonGetPastOrdersByParams(controller);
            actionByCommand["StornoPastOrderRefundIsWriteOff"] = new ButtonStornoPastOrderRefundIsWriteOff(controller);
            actionByCommand["PrintCashMemoChequeOrderProducts"] = new ButtonPrintCashMemoChequeOrderProducts(controller);
            // "ОК" and "Нет" map to two separate ButtonOk instances, and these are the only
            // handlers given windowBase.
            actionByCommand["ОК"] = new ButtonOk(controller, windowBase);
            actionByCommand["Нет"] = new ButtonOk(controller, windowBase);
            actionByCommand["Да"] = new ButtonYes(controller);
            actionByCommand["ПовтПеред"] = new ButtonRetryTransfer(controller);
            actionByCommand["УдалЗакПеред"] = new ButtonDeleteTransfer(controller);
            actionByCommand["ЗаблокКассу"] = new ButtonBlockCheckout(controller);
            actionByCommand["ЭлектрЧек"] = new ButtonElectronicCheck(controller);
            actionByCommand["ВводQRкод"] = new ButtonEnterQR(controller);
            actionByCommand["AddQRScan"] = new ButtonAddQRScan(controller);
            actionByCommand["AddQRManual"] = new ButtonAddQRManual(controller);
            actionByCommand["QR"] = new ButtonProcessPseudoProduct(controller);
            actionByCommand["ОплатаКартой"] = new ButtonProcessPseudoProduct(controller);
            // Each of these eleven keys gets its own ButtonProcessDriveThruOrders instance, unlike
            // the mobile-order keys below, which share one.
            actionByCommand["DriveThru"] = new ButtonProcessDriveThruOrders(controller);
            actionByCommand["СписокЗак"] = new ButtonProcessDriveThruOrders(controller);
            actionByCommand["АвтЗакНаз"] = new ButtonProcessDriveThruOrders(controller);
            actionByCommand["АвтЗакВпер"] = new ButtonProcessDriveThruOrders(controller);
            actionByCommand["АвтЗакОбнв"] = new ButtonProcessDriveThruOrders(controller);
            actionByCommand["АвтЗакАвтоОбнв"] = new ButtonProcessDriveThruOrders(controller);
            actionByCommand["АвтЗакПоиск"] = new ButtonProcessDriveThruOrders(controller);
            actionByCommand["АвтЗакВых"] = new ButtonProcessDriveThruOrders(controller);
            actionByCommand["ПропустМаш"] = new ButtonProcessDriveThruOrders(controller);
            actionByCommand["МультиЗакОнОф"] = new ButtonProcessDriveThruOrders(controller);
            actionByCommand["МультиЗакОфОн"] = new ButtonProcessDriveThruOrders(controller);
            // Built with the controller's MobileOrdersService as it is at construction; all
            // sixteen keys below share this single instance.
            IActionHandler btnProcessMobileOrders = new ButtonProcessMobileOrders(controller, controller.MobileOrdersService);
            actionByCommand["MobileOrder"] = btnProcessMobileOrders;
            actionByCommand["SearchMobileOrder"] = btnProcessMobileOrders;
            actionByCommand["МобЗаказ"] = btnProcessMobileOrders;
            actionByCommand["МобЗакВыз"] = btnProcessMobileOrders;
            actionByCommand["МобЗакОтм"] = btnProcessMobileOrders;
            actionByCommand["МобЗакВверх"] = btnProcessMobileOrders;
            actionByCommand["МобЗакВниз"] = btnProcessMobileOrders;
            actionByCommand["МобЗакОбнвСпис"] = btnProcessMobileOrders;
            actionByCommand["МобЗакПоискЗак"] = btnProcessMobileOrders;
            actionByCommand["МобЗакОтменныеЗаказы"] = btnProcessMobileOrders;
            actionByCommand["НазадМобЗаказ"] = btnProcessMobileOrders;
            actionByCommand["ОтменМобЗак"] = btnProcessMobileOrders;
            actionByCommand["СохранМобЗак"] = btnProcessMobileOrders;
            actionByCommand["ОтменОплМоб"] = btnProcessMobileOrders;
            actionByCommand["ОплМоб"] = btnProcessMobileOrders;
            actionByCommand["МобЗакДостЗак"] = btnProcessMobileOrders;
            // Also a prefix, so any command word beginning with МенюСбр, such as one with a
            // suffix, runs this handler.
            actionByCommand["МенюСбр"] = new ButtonProcessBump(controller);
            prefixes.Add("МенюСбр");
            actionByCommand["ВводКлв"] = new ButtonKeyboardInput(controller);
            actionByCommand["ИсторияЗаказов"] = new ButtonOrdersHistory(controller);
            actionByCommand["ОписНапКафе"] = new ButtonDescCafe(controller);
            actionByCommand["ОписДесИВыпечКафе"] = new ButtonDescCafe(controller);
            actionByCommand["PrintCheque"] = new ButtonPrintCheque(controller);
            actionByCommand["Назад"] = new ButtonBack(controller);
            actionByCommand["ПродИнфДрПрод"] = new ButtonProdInfo(controller);
            actionByCommand["ПродИнфВыход"] = new ButtonProdInfo(controller);
            actionByCommand["WriteOffProducts"] = new ButtonWriteOffProducts(controller);
            actionByCommand["CancelWriteOffProducts"] = new ButtonCancelWriteOffProducts(controller);
            actionByCommand["УдалЗаказ"] = new ButtonDeleteOrderAll(controller);
            actionByCommand["StornoProductSetWriteoff"] = new ButtonStornoProductSetWriteoff(controller);
            actionByCommand["StornoProductSetPayment"] = new ButtonStornoProductSetPayment(controller);
            actionByCommand["_Без"] = new ButtonModRemove(controller);
            actionByCommand["_Доп"] = new ButtonModAdd(controller);
            actionByCommand["ИтогЗл"] = new ButtonTotal(controller);
            actionByCommand["ИтогНаВын"] = new ButtonTotal(controller);
            actionByCommand["ИтогДоставка"] = new ButtonTotalDelivery(controller);
            // Size and CreateSmallComboScreenToGo are read once, when the table is built, not on
            // each action. The shared instance serves two keys, but only MakeComboFromSelected is
            // operational, so CheckAuthAndRestore follows this handler under one key and not the
            // other.
            IActionHandler btnMakeSmallCombo = new ButtonMakeSmallCombo(controller, controller.Settings.Size, controller.Settings.Common.CreateSmallComboScreenToGo);
            actionByCommand["СделМалКомбо"] = btnMakeSmallCombo;
            actionByCommand["MakeComboFromSelected"] = btnMakeSmallCombo;
            operationalCommands.Add("MakeComboFromSelected");
            // Shared by both combo keys; neither is operational.
            IActionHandler makeCombo = new ButtonMakeCombo(controller, controller.Settings.Size);
            actionByCommand["СделСтКомбо"] = makeCombo;
            actionByCommand["СделБлКомбо"] = makeCombo;
            actionByCommand["Selected"] = new ButtonSelected(controller);
            actionByCommand["StopListSelected"] = new ButtonStopListSelected(controller);
            actionByCommand["ГрильМеню"] = new ButtonGrillMenu(controller);
            actionByCommand["ExecuteResult"] = new ButtonExecuteCommandResult(controller);
            actionByCommand["ExecuteCommand"] = new ButtonsWithExecuteCommand(controller);
            actionByCommand["ReportMarkup"] = new ButtonReportMarkup(controller);
            actionByCommand["PrintReport"] = new ButtonPrintReport(controller);
            actionByCommand["SaveToFile"] = new ButtonSaveToFile(controller);
            actionByCommand["ReportMarkupCancelled"] = new ButtonReportMarkupCancelled(controller);
            actionByCommand["EmployeeTabNumber"] = new ButtonEmployeeTabNumber(controller);
            actionByCommand["AddTender"] = new ButtonAddTender(controller);
            actionByCommand["AddTenderCard"] = new ButtonAddTenderCard(controller);
            actionByCommand["AddTenderSbp"] = new ButtonAddTenderSbp(controller);
            actionByCommand["PrintFiscalReceipt"] = new ButtonPrintFiscalReceipt(controller);
            actionByCommand["AddWriteOffTender"] = new ButtonAddWriteOffTender(controller);
            actionByCommand["AddEmployeeTender"] = new ButtonAddEmployeeTender(controller);
            actionByCommand["ЛояльностьСписатьБаллы"] = new ButtonLoyaltyApply(controller);
            actionByCommand["ЛояльностьОтменитьСписание"] = new ButtonLoyaltyRemove(controller);
            actionByCommand["GetProductInfo"] = new ButtonGetProductInfo(controller);
            // Every key registered from here through "_Убрать" is also added to
            // operationalCommands, so each of these commands is followed by CheckAuthAndRestore.
            actionByCommand["AddProduct"] = new ButtonAddProduct(controller);
            operationalCommands.Add("AddProduct");
            actionByCommand["AddComboPart"] = new ButtonAddComboPart(controller);
            operationalCommands.Add("AddComboPart");
            actionByCommand["AddCombo"] = new ButtonAddCombo(controller);
            operationalCommands.Add("AddCombo");
            actionByCommand["LocatorNum"] = new ButtonLocatorNum(controller);
            operationalCommands.Add("LocatorNum");
            actionByCommand["LocatorNumCanceled"] = new ButtonLocatorNumCancelled(controller);
            operationalCommands.Add("LocatorNumCanceled");
            actionByCommand["Modificator"] = new ButtonModificator(controller);
            operationalCommands.Add("Modificator");
            actionByCommand["DeleteProduct"] = new ButtonDeleteProduct(controller);
            operationalCommands.Add("DeleteProduct");
            actionByCommand["ПЕРЕДАЧА"] = new ButtonSend(controller);
            operationalCommands.Add("ПЕРЕДАЧА");
            actionByCommand["ClearSauce"] = new ButtonClearSauce(controller);
            operationalCommands.Add("ClearSauce");
            actionByCommand["ClearPromoAndClose"] = new ButtonClearPromoAndClose(controller);
            operationalCommands.Add("ClearPromoAndClose");
            actionByCommand["ClearPromo"] = new ButtonClearPromo(controller);
            operationalCommands.Add("ClearPromo");
            actionByCommand["AddItemToCreatedCombo"] = new ButtonAddItemToCreatedCombo(controller);
            operationalCommands.Add("AddItemToCreatedCombo");
            actionByCommand["SkipItemToCreatedCombo"] = new ButtonSkipItemToCreatedCombo(controller);
            operationalCommands.Add("SkipItemToCreatedCombo");
            actionByCommand["ChangeSize"] = new ButtonChangeSize(controller);
            operationalCommands.Add("ChangeSize");
            actionByCommand["УдалСпецГриль"] = new ButtonClearGrill(controller);
            operationalCommands.Add("УдалСпецГриль");
            actionByCommand["_Готово"] = new ButtonGrillReady(controller);
            operationalCommands.Add("_Готово");
            actionByCommand["_Отмена"] = new ButtonGrillCancel(controller);
            operationalCommands.Add("_Отмена");
            actionByCommand["_Убрать"] = new ButtonGrillRemove(controller);
            operationalCommands.Add("_Убрать");
            actionByCommand["СняВыд"] = new ButtonClearSelection(controller);
            actionByCommand["ВыдВсе"] = new ButtonSelectAll(controller);
            actionByCommand["ОтВсе"] = new ButtonShowAll(controller);
            actionByCommand["StopListKeyboardEnter"] = new ButtonStopListKeyboardEnter(controller);
            actionByCommand["StopListClear"] = new ButtonStopListClear(controller);
            actionByCommand["ТолАкт"] = new ButtonOnlyActive(controller);
            actionByCommand["ТолСтоп"] = new ButtonOnlyStop(controller);
            actionByCommand["StopListEsc"] = new ButtonStopListEsc(controller);
            actionByCommand["ОтменКлв"] = new ButtonKeyCancel(controller);
            actionByCommand["ВСтоп"] = new ButtonStop(controller);
            actionByCommand["Актив"] = new ButtonActivate(controller);
            actionByCommand["ChangeDefaultScreen"] = new ButtonChangeDefaultScreen(controller);
            // Operational, while the matching cancel key below is not.
            operationalCommands.Add("ChangeDefaultScreen");
            actionByCommand["ChangeDefaultScreenCanceled"] = new ButtonChangeDefaultScreenCanceled(controller);
            actionByCommand["ConfigurationDataWasRead"] = new ButtonConfigurationDataWasRead(controller);
            operationalCommands.Add("ConfigurationDataWasRead");
            // One instance handles both the switch-on and switch-off keys.
            IActionHandler cashDrawerCheckSwitchHandler = new ButtonCashDrawerCheckSwitcher(controller);
            actionByCommand["ВклПровДенежЯщ"] = cashDrawerCheckSwitchHandler;
            actionByCommand["ОтклПровДенежЯщ"] = cashDrawerCheckSwitchHandler;
            actionByCommand["ИзмЗаказа"] = new ButtonChangeOrder(controller);
            actionByCommand["ОтмЗаказа"] = new ButtonCancelOrder(controller);
            // One ButtonMultiplier serves the ten digit words plus Cashier and Check, twelve keys
            // in all. It receives only the controller, so which key was pressed has to come from
            // controller state at run time.
            var btnMultiplier = new ButtonMultiplier(controller);
            actionByCommand["Ноль"] = btnMultiplier;
            actionByCommand["Один"] = btnMultiplier;
            actionByCommand["Два"] = btnMultiplier;
            actionByCommand["Три"] = btnMultiplier;
            actionByCommand["Четыре"] = btnMultiplier;
            actionByCommand["Пять"] = btnMultiplier;
            actionByCommand["Шесть"] = btnMultiplier;
            actionByCommand["Семь"] = btnMultiplier;
            actionByCommand["Восемь"] = btnMultiplier;
            actionByCommand["Девять"] = btnMultiplier;
            actionByCommand["Cashier"] = btnMultiplier;
            actionByCommand["Check"] = btnMultiplier;
            actionByCommand["МенюУпрКухн"] = new ButtonKitchenConfigurationMenu(controller);
            // Shared by the four kitchen on and off keys and built with MultipleKitchenService as
            // read now.
            var btnManageMultipleKitchenConfiguration = new ButtonManageMultipleKitchenConfiguration(controller, controller.MultipleKitchenService);
            actionByCommand["ВклКухнОдин"] = btnManageMultipleKitchenConfiguration;
            actionByCommand["ВклКухнДва"] = btnManageMultipleKitchenConfiguration;
            actionByCommand["ВыклКухнОдин"] = btnManageMultipleKitchenConfiguration;
            actionByCommand["ВыклКухнДва"] = btnManageMultipleKitchenConfiguration;
            // A separate instance built from the same service, serving the six monitor-list keys.
            var btnEditKitchenMonitorsList = new ButtonEditKitchenMonitorsList(controller, controller.MultipleKitchenService);
            actionByCommand["ДобВыбрКухнМон"] = btnEditKitchenMonitorsList;
            actionByCommand["ДобВсеКухнМон"] = btnEditKitchenMonitorsList;
            actionByCommand["УдалВыбрКухнМон"] = btnEditKitchenMonitorsList;
            actionByCommand["УдалВсеКухнМон"] = btnEditKitchenMonitorsList;
            actionByCommand["КухнМонВыбрЛев"] = btnEditKitchenMonitorsList;
            actionByCommand["КухнМонВыбрПрав"] = btnEditKitchenMonitorsList;
            // Operational, unlike the list-editing keys above it.
            IActionHandler btnKitchenMonitorsConfirmation = new ButtonKitchenMonitorsConfirmation(controller, controller.MultipleKitchenService);
            actionByCommand["KitchenMonitorsConfigurationConfirmed"] = btnKitchenMonitorsConfirmation;
            operationalCommands.Add("KitchenMonitorsConfigurationConfirmed");
            // Show and hide get separate instances of the same class.
            actionByCommand["ПокКодПрод"] = new ButtonShowHideCode(controller);
            actionByCommand["СкрКодПрод"] = new ButtonShowHideCode(controller);
            actionByCommand["ПросроченныеЗаказыМиниОРБ"] = new ButtonExpiredKitchenOrders(controller);
        }

        /// <summary>
        /// Обработать пользовательское действие
        /// </summary>
        public void ProcessPosUserAction()
        {
            // Must run before PrepareCmdForSearch, because it can replace ControllerUserAction and
            // the lookup has to see the replaced text.
            CheckForPaymentWaitFlag();

            // For example, "AddProduct|123 4" becomes "AddProduct", which is both in the table and
            // operational.
            string preparedCmd = PrepareCmdForSearch(controller.ControllerUserAction);

            // Set only on the final fallback; it makes CheckAuthAndRestore run for a word that is
            // in neither the table nor operationalCommands.
            bool isUnknownCommand = false;

            // A table hit takes priority over the window-state check, so a word in the table never
            // reaches complexActions.
            if (actionByCommand.TryGetValue(preparedCmd, out IActionHandler actionHandler))
            {
                actionHandler.Action();
            }
            else if (complexActions.IsWindowStateCheck())
            {
                // Reached only for words missing from the table. Every operational key is in the
                // table, so this path never goes on to CheckAuthAndRestore.
                complexActions.ProcessWindowStateCommand();
            }
            else
            {
                isUnknownCommand = true;
                // Stores the full raw action, not the trimmed word, so any text after '|' or a
                // space stays available. For an empty action, Function becomes empty and
                // CheckAuthAndRestore reloads the previous order.
                controller.Function = controller.ControllerUserAction;
            }

            // For a known operational command, Function holds whatever the handler or earlier code
            // left there, and that value picks the branch in CheckAuthAndRestore.
            if (isUnknownCommand || operationalCommands.Contains(preparedCmd))
            {
                CheckAuthAndRestore();
            }
        }

        /// <summary>
        /// Keeps the text before the first '|', then the text before the first space, and then
        /// collapses that to a matching prefix. Example: "ДостСлужба2|x y" gives "ДостСлужба2" and
        /// then "ДостСлужба". An empty action yields an empty word, which no key matches.
        /// </summary>
        private string PrepareCmdForSearch(string userAction)
        {
            string cmdSearch = userAction.Split('|')[0].Split(' ')[0];
            // Neither registered prefix starts the other, so at most one can match and the
            // unspecified HashSet order does not change the result.
            var matchedPrefix = prefixes.FirstOrDefault(x => cmdSearch.StartsWith(x));
            if (matchedPrefix != null)
            {
                // Also applies when the word equals a prefix exactly, with no effect, since each
                // prefix is itself a key.
                cmdSearch = matchedPrefix;
            }

            return cmdSearch;
        }

        /// <summary>
        /// Handles what follows an unknown or operational command, based on controller.Function. A
        /// pending function is either deferred through the deletion check or left for the CallModel
        /// state. With no pending function, the previous order is restored.
        /// </summary>
        private void CheckAuthAndRestore()
        {
            // Null and empty both count as no pending function.
            if (!string.IsNullOrEmpty(controller.Function))
            {
                // проверим, можно ли не авторизируясь выполнить команду
                if (DeletionCountHelper.Count != 0 && controller.CheckDeletions(DeletionCountHelper.Count))
                {
                    // CheckDeletions is called only when the count is non-zero, because &&
                    // short-circuits. When it accepts, the function is saved in BeforeAuthFunction
                    // and ComponentState is left as it was.
                    controller.BeforeAuthFunction = controller.Function;
                    return;
                }

                // Function is left set while the controller switches to CallModel.
                controller.ComponentState = ControllerStates.CallModel;
            }
            else
            {
                // RestorePreviousOrder is evaluated first, and its result is passed to
                // ProcessOrderLoad with false as the second argument.
                controller.ProcessOrderLoad(controller.RestorePreviousOrder(), false);
            }
        }

        /// <summary>
        /// An action that begins with PaymentWait carries a header line. The text before the first
        /// newline goes to controller.PaymentWait, and the second line becomes the action to
        /// dispatch. Example: "PaymentWait 5\nAddProduct|7" sets PaymentWait to "PaymentWait 5" and
        /// the action to "AddProduct|7".
        /// </summary>
        private void CheckForPaymentWaitFlag()
        {
            if (controller.ControllerUserAction.StartsWith("PaymentWait"))
            {
                string[] actions = controller.ControllerUserAction.Split('\n');
                controller.PaymentWait = actions[0];
                // Only the second line is kept; any further lines are dropped.
                controller.ControllerUserAction = actions[1];
            }
        }
    }
}
