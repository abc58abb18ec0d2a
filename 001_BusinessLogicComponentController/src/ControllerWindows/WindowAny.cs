/*
 * Handles the main POS screen. User actions go to a PosUserActionProcessor, while results of calls
 * back from the POS arrive as XML on the controller. Those results become a CommandResult and are
 * sent, by the first word of the command name, either to a command object or straight to a
 * controller method. Every command object is built once in the constructor around the same
 * controller, so each lives as long as the window. BumpTerminal results are handled here: the wait
 * message is closed and errors are reported, and on success a terminal list or load status is
 * stored on the controller and the screen changes. The lunch/breakfast button is shared between
 * the action processor and SetState.
 */
using BusinessLogicComponent.Controller.ControllerButtons;
using BusinessLogicComponent.Controller.ControllerCommands;
using BusinessLogicComponent.Controller.ControllerWindows.UserActions;
using Entities.Enums;
using InterComponentContracts.Dto;
using Newtonsoft.Json;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Dto.OrderHistory;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using System;

namespace BusinessLogicComponent.Controller.ControllerWindows
{
    /// <summary>
    /// Основное экранное окно
    /// </summary>
    public class WindowAny : WindowBase
    {
        /// <summary>
        /// Created in the constructor and passed to the action processor, so user actions and
        /// SetState act on the same button instance; it is public so other code can reach that
        /// instance too.
        /// </summary>
        public readonly ButtonLunchBreakfast ButtonLunchBreakfast;

        #region Команды

        /// <summary>
        /// Each command field is built once in the constructor around the shared controller and
        /// reused for every later result. Every one of them is reached from exactly one case in
        /// ProcessPosCallResult, so a new command needs a field, a constructor line and a case
        /// whose string equals the first word of its command name.
        /// </summary>
        private readonly CommandAddTender commandAddTender;
        private readonly CommandAddTenderCard commandAddTenderCard;
        private readonly CommandAddTenderSbp commandAddTenderSbp;
        private readonly CommandAddWriteOffTender commandAddTenderWriteOff;
        private readonly CommandAddNonFiscalTender commandAddNonFiscalTender;
        private readonly CommandPrintFiscalReceipt commandPrintFiscalReceipt;
        private readonly CommandPrintNonFiscalReceipt commandPrintNonFiscalReceipt;
        private readonly CommandStornoPastOrderRefundIsWriteOff commandStornoPastOrderRefundIsWriteOff;
        private readonly CommandStornoCurrentOrderProducts commandStornoCurrentOrderProducts;
        /// <summary>
        /// Unlike the other commands this one is public, so outside code can use the same instance
        /// that receives "DeleteLastOrder" results.
        /// </summary>
        public readonly CommandDeleteLastOrder CommandDeleteLastOrder;
        private readonly CommandStopEditSession commandStopEditSession;
        private readonly CommandAddLocator commandAddLocator;
        private readonly CommandUnprocessPayment commandUnprocessPayment;
        private readonly CommandCreateOrder commandCreateOrder;
        private readonly CommandCreateDeliveryOrder commandCreateDeliveryOrder;
        private readonly CommandAutoShiftCashRegisterSession commandAutoShiftCashRegisterSession;
        private readonly CommandTakePhoto commandTakePhoto;
        private readonly CommandTimeRecorder commandTimeRecorder;
        private readonly CommandTimeRecorderUpdateEmployees commandTimeRecorderUpdateEmployees;
        private readonly CommandTimeRecorderCountAttendances commandTimeRecorderCountAttendances;
        private readonly CommandGetPhoto commandGetPhoto;
        private readonly CommandSetOrderPriceCategory commandSetOrderPriceCategory;
        private readonly CommandAddProduct commandAddProduct;
        private readonly CommandGetProductInfo commandGetProductInfo;
        private readonly CommandMakeCombo commandMakeCombo;
        private readonly CommandAddProductToStopList commandAddProductToStopList;
        private readonly CommandRemoveProductFromStopList commandRemoveProductFromStopList;
        private readonly CommandWriteOffGetPaymentTypes commandWriteOffGetPaymentTypes;
        private readonly CommandCheckManagerPermissions commandCheckManagerPermissions;
        private readonly CommandGetTerminalsWithCashRegister commandGetTerminalsWithCashRegister;
        private readonly CommandGetPastOrdersByParams commandGetPastOrdersByParams;
        private readonly CommandGetPastOrdersByParamsForPrint commandGetPastOrdersByParamsForPrint;
        private readonly CommandStornoFindOrdersByOrderNum commandStornoFindOrdersByOrderNum;
        private readonly CommandPrintChequeFindOrdersByOrderNum commandPrintChequeFindOrdersByOrderNum;
        private readonly CommandPrintCashMemoChequeOrderProducts commandPrintCashMemoChequeOrderProducts;
        private readonly CommandGetCashierInfo commandGetCashierInfo;
        private readonly CommandRegisterCashier commandRegisterCashier;
        private readonly CommandUnregisterCashier commandUnregisterCashier;
        private readonly CommandOpenDayFR commandOpenDayFr;
        private readonly CommandCloseDayFR commandCloseDayFr;
        private readonly CommandStartConfigUpdate commandStartConfigUpdate;
        private readonly CommandCloseUiApplication commandCloseUiApplication;
        private readonly CommandReportMarkup commandReportMarkup;
        private readonly CommandPrintReport commandPrintReport;
        private readonly CommandAddQR commandAddQr;
        private readonly CommandApplyLoyalty commandApplyLoyalty;
        private readonly CommandCancelApplyLoyalty commandCancelApplyLoyalty;
        private readonly CommandDeleteQR commandDeleteQr;
        private readonly CommandAddPromoProducts commandAddPromoProducts;
        private readonly CommandEmployeeTabNumber commandEmployeeTabNumber;
        private readonly CommandGetCachedMobileOrders commandGetCachedMobileOrders;
        private readonly CommandGetCancelledCachedMobileOrders commandGetCancelledCachedMobileOrders;
        private readonly CommandCreateEmptyKitchenOrder commandCreateEmptyKitchenOrder;
        private readonly CommandCheckIfMultiOrderAllowed commandCheckIfMultiOrderAllowed;
        private readonly CommandMarkOrderAsAdditional commandMarkOrderAsAdditional;
        private readonly CommandPayExternalOrder commandPayExternalOrder;
        private readonly CommandPrintCloseSessionCheck commandPrintCloseSessionCheck;
        private readonly CommandDeleteAllExternalPaymentItems commandDeleteAllExternalPaymentItems;
        private readonly CommandPrintOrderItems commandPrintOrderItems;
        private readonly CommandCallKdsBalancerPlugin commandCallKdsBalancerPlugin;
        private readonly CommandCancelBill commandCancelBill;
        private readonly CommandForceCloseOrder commandForceCloseOrder;
        private readonly CommandDeleteHungOrders commandDeleteHungOrders;
        private readonly CommandGetOrderTips commandGetOrderTips;
        private readonly CommandGetKitchenStatuses commandGetKitchenStatuses;
        private readonly CommandGetKitchenTerminals commandGetKitchenTerminals;
        private readonly CommandSwitchKitchen commandSwitchKitchen;
        private readonly CommandExpiredKitchenOrders commandExpiredOrdersMiniOrb;

        #endregion

        /// <summary>
        /// Receives every user action through ProcessPosUserAction; it holds this window, the
        /// lunch/breakfast button and the complex actions given in the constructor.
        /// </summary>
        private readonly PosUserActionProcessor posUserActionProcessor;

        /// <summary>
        /// The window keeps no state beyond what is built here, so all command and processor
        /// instances live exactly as long as the window.
        /// </summary>
        public WindowAny(BusinessLogicControllerComponent controller, MobileOrdersService mobileOrdersService) : base(controller)
        {
            // The button and the complex actions must exist before the processor is built, because
            // both are passed into its constructor along with this window.
            ButtonLunchBreakfast = new ButtonLunchBreakfast(controller);
            var posUserComplexActions = new PosUserComplexActions(controller);
            posUserActionProcessor = new PosUserActionProcessor(controller, this, ButtonLunchBreakfast, posUserComplexActions);

            // Most commands need only the controller; the few that also take a service or settings
            // get them below from the constructor argument or from members of the same controller.
            commandAddTender = new CommandAddTender(controller);
            commandAddTenderCard = new CommandAddTenderCard(controller);
            commandAddTenderSbp = new CommandAddTenderSbp(controller);
            commandAddTenderWriteOff = new CommandAddWriteOffTender(controller);
            commandAddNonFiscalTender = new CommandAddNonFiscalTender(controller);
            commandPrintFiscalReceipt = new CommandPrintFiscalReceipt(controller);
            commandPrintNonFiscalReceipt = new CommandPrintNonFiscalReceipt(controller);
            commandStornoPastOrderRefundIsWriteOff = new CommandStornoPastOrderRefundIsWriteOff(controller);
            commandStornoCurrentOrderProducts = new CommandStornoCurrentOrderProducts(controller);
            CommandDeleteLastOrder = new CommandDeleteLastOrder(controller);
            commandStopEditSession = new CommandStopEditSession(controller);
            commandAddLocator = new CommandAddLocator(controller);
            commandUnprocessPayment = new CommandUnprocessPayment(controller);
            commandCreateOrder = new CommandCreateOrder(controller);
            commandCreateDeliveryOrder = new CommandCreateDeliveryOrder(controller);
            commandAutoShiftCashRegisterSession = new CommandAutoShiftCashRegisterSession(controller);
            commandTakePhoto = new CommandTakePhoto(controller);
            commandTimeRecorder = new CommandTimeRecorder(controller);
            commandTimeRecorderUpdateEmployees = new CommandTimeRecorderUpdateEmployees(controller);
            commandTimeRecorderCountAttendances = new CommandTimeRecorderCountAttendances(controller);
            commandGetPhoto = new CommandGetPhoto(controller);
            commandSetOrderPriceCategory = new CommandSetOrderPriceCategory(controller);
            commandAddProduct = new CommandAddProduct(controller);
            commandGetProductInfo = new CommandGetProductInfo(controller);
            commandMakeCombo = new CommandMakeCombo(controller);
            commandAddProductToStopList = new CommandAddProductToStopList(controller);
            commandRemoveProductFromStopList = new CommandRemoveProductFromStopList(controller);
            commandWriteOffGetPaymentTypes = new CommandWriteOffGetPaymentTypes(controller);
            commandCheckManagerPermissions = new CommandCheckManagerPermissions(controller);
            commandGetTerminalsWithCashRegister = new CommandGetTerminalsWithCashRegister(controller);
            commandGetPastOrdersByParams = new CommandGetPastOrdersByParams(controller);
            commandGetPastOrdersByParamsForPrint = new CommandGetPastOrdersByParamsForPrint(controller);
            commandStornoFindOrdersByOrderNum = new CommandStornoFindOrdersByOrderNum(controller);
            commandPrintChequeFindOrdersByOrderNum = new CommandPrintChequeFindOrdersByOrderNum(controller);
            commandPrintCashMemoChequeOrderProducts = new CommandPrintCashMemoChequeOrderProducts(controller);
            commandGetCashierInfo = new CommandGetCashierInfo(controller);
            commandRegisterCashier = new CommandRegisterCashier(controller);
            commandUnregisterCashier = new CommandUnregisterCashier(controller);
            commandOpenDayFr = new CommandOpenDayFR(controller);
            commandCloseDayFr = new CommandCloseDayFR(controller);
            commandStartConfigUpdate = new CommandStartConfigUpdate(controller);
            commandCloseUiApplication = new CommandCloseUiApplication(controller);
            commandReportMarkup = new CommandReportMarkup(controller);
            commandPrintReport = new CommandPrintReport(controller);
            commandAddQr = new CommandAddQR(controller);
            commandApplyLoyalty = new CommandApplyLoyalty(controller);
            commandCancelApplyLoyalty = new CommandCancelApplyLoyalty(controller);
            commandDeleteQr = new CommandDeleteQR(controller);
            commandAddPromoProducts = new CommandAddPromoProducts(controller);
            commandEmployeeTabNumber = new CommandEmployeeTabNumber(controller);
            // The mobile orders service from the constructor argument is shared by this command
            // and the cancelled-orders command, which also receives the controller's settings.
            commandGetCachedMobileOrders = new CommandGetCachedMobileOrders(controller, mobileOrdersService);
            commandGetCancelledCachedMobileOrders = new CommandGetCancelledCachedMobileOrders(controller, mobileOrdersService, controller.Settings);
            commandCreateEmptyKitchenOrder = new CommandCreateEmptyKitchenOrder(controller);
            commandCheckIfMultiOrderAllowed = new CommandCheckIfMultiOrderAllowed(controller);
            commandMarkOrderAsAdditional = new CommandMarkOrderAsAdditional(controller);
            commandPayExternalOrder = new CommandPayExternalOrder(controller);
            commandPrintCloseSessionCheck = new CommandPrintCloseSessionCheck(controller);
            commandDeleteAllExternalPaymentItems = new CommandDeleteAllExternalPaymentItems(controller);
            commandPrintOrderItems = new CommandPrintOrderItems(controller);
            commandCallKdsBalancerPlugin = new CommandCallKdsBalancerPlugin(controller);
            commandCancelBill = new CommandCancelBill(controller);
            commandForceCloseOrder = new CommandForceCloseOrder(controller);
            commandDeleteHungOrders = new CommandDeleteHungOrders(controller);
            commandGetOrderTips = new CommandGetOrderTips(controller);
            // The three kitchen commands share the controller's MultipleKitchenService instance,
            // so kitchen status, terminal list and kitchen switching all work through one service.
            commandGetKitchenStatuses = new CommandGetKitchenStatuses(controller, controller.MultipleKitchenService);
            commandGetKitchenTerminals = new CommandGetKitchenTerminals(controller, controller.MultipleKitchenService);
            commandSwitchKitchen = new CommandSwitchKitchen(controller, controller.MultipleKitchenService);
            commandExpiredOrdersMiniOrb = new CommandExpiredKitchenOrders(controller);
        }

        /// <inheritdoc cref="WindowBase" />
        public override void ProcessPosUserAction()
        {
            // All user-action handling is delegated; the window itself only deals with call
            // results.
            posUserActionProcessor.ProcessPosUserAction();
        }

        /// <inheritdoc cref="WindowBase" />
        public override void ProcessPosCallResult()
        {
            // The state is set to UpdateView before deserializing and dispatching, so a handler
            // may still move it elsewhere afterwards, and a command name matching no case leaves
            // the view update as the only effect.
            Controller.ComponentState = ControllerStates.UpdateView;

            // Controller.CallResult holds the XML text of the last POS call; it becomes a
            // CommandResult whose CommandName selects the handler and whose Value carries the
            // payload.
            var commandResult = XmlSerializerHelper.Deserialize<CommandResult>(Controller.CallResult);

            // Only the first space-separated word picks the case, so words after a space do not
            // affect routing; for example "BumpTerminal МенюСбрУстТерм" dispatches as
            // "BumpTerminal". Matching is exact and case-sensitive, and a null CommandName would
            // throw here before any dispatch.
            switch (commandResult.CommandName.Split(' ')[0])
            {
                // Each command case passes the whole CommandResult to the command's CallResult, so
                // the command itself reads the result type and Value.
                case "AddTender":
                    commandAddTender.CallResult(commandResult);
                    break;
                case "AddTenderCard":
                    commandAddTenderCard.CallResult(commandResult);
                    break;
                case "AddTenderSbp":
                    commandAddTenderSbp.CallResult(commandResult);
                    break;
                case "AddWriteOffTender":
                    commandAddTenderWriteOff.CallResult(commandResult);
                    break;
                case "AddNonFiscalTender":
                    commandAddNonFiscalTender.CallResult(commandResult);
                    break;
                case "PrintFiscalReceipt":
                    commandPrintFiscalReceipt.CallResult(commandResult);
                    break;
                case "PrintNonFiscalReceipt":
                    commandPrintNonFiscalReceipt.CallResult(commandResult);
                    break;
                case "AutoShiftCashRegisterSession":
                    commandAutoShiftCashRegisterSession.CallResult(commandResult);
                    break;
                case "UnprocessPayment":
                    commandUnprocessPayment.CallResult(commandResult);
                    break;
                case "CreateOrder":
                    commandCreateOrder.CallResult(commandResult);
                    break;
                case "CreateDeliveryOrder":
                    commandCreateDeliveryOrder.CallResult(commandResult);
                    break;
                case "TakePhoto":
                    commandTakePhoto.CallResult(commandResult);
                    break;
                case "TimeRecorder":
                    commandTimeRecorder.CallResult(commandResult);
                    break;
                case "TimeRecorderUpdateEmployees":
                    commandTimeRecorderUpdateEmployees.CallResult(commandResult);
                    break;
                case "TimeRecorderCountAttendances":
                    commandTimeRecorderCountAttendances.CallResult(commandResult);
                    break;
                case "GetPhoto":
                    commandGetPhoto.CallResult(commandResult);
                    break;
                case "SetOrderPriceCategory":
                    commandSetOrderPriceCategory.CallResult(commandResult);
                    break;
                case "DeleteLastOrder":
                    CommandDeleteLastOrder.CallResult(commandResult);
                    break;
                // Some results go straight to controller methods instead of command objects: this
                // one, GetLastOrder, GetCachedSavedOrders, the two FindLast cases,
                // PayDeliveryOrder and GetAvailableCombo.
                case "CancelNewDelivery":
                    Controller.ProcessCancelNewDeliveryCommand(commandResult);
                    break;
                // Deleted photos need nothing beyond the view update already set at the top.
                case "DeletePhoto":
                    Controller.ComponentState = ControllerStates.UpdateView;
                    break;
                case "AddProduct":
                    commandAddProduct.CallResult(commandResult);
                    break;
                case "GetProductInfo":
                    commandGetProductInfo.CallResult(commandResult);
                    break;
                case "MakeCombo":
                    commandMakeCombo.CallResult(commandResult);
                    break;
                case "AddProductToStopList":
                    commandAddProductToStopList.CallResult(commandResult);
                    break;
                case "RemoveProductFromStopList":
                    commandRemoveProductFromStopList.CallResult(commandResult);
                    break;
                case "WriteOffGetPaymentTypes":
                    commandWriteOffGetPaymentTypes.CallResult(commandResult);
                    break;
                // Value here is XML for an array of PastOrderDto, stored directly on the
                // controller in place of any earlier history.
                case "OrdersHistory":
                    Controller.PastOrders = XmlSerializerHelper.Deserialize<PastOrderDto[]>(commandResult.Value);
                    break;
                case "CheckManagerPermissions":
                    commandCheckManagerPermissions.CallResult(commandResult);
                    break;
                case "GetTerminalsWithCashRegister":
                    commandGetTerminalsWithCashRegister.CallResult(commandResult);
                    break;
                case "GetPastOrdersByParams":
                    commandGetPastOrdersByParams.CallResult(commandResult);
                    break;
                case "GetPastOrdersByParamsForPrint":
                    commandGetPastOrdersByParamsForPrint.CallResult(commandResult);
                    break;
                case "StornoFindOrdersByOrderNum":
                    commandStornoFindOrdersByOrderNum.CallResult(commandResult);
                    break;
                case "StornoPastOrderRefundIsWriteOff":
                    commandStornoPastOrderRefundIsWriteOff.CallResult(commandResult);
                    break;
                case "PrintChequeFindOrdersByOrderNum":
                    commandPrintChequeFindOrdersByOrderNum.CallResult(commandResult);
                    break;
                case "PrintCashMemoChequeOrderProducts":
                    commandPrintCashMemoChequeOrderProducts.CallResult(commandResult);
                    break;
                case "AddLocator":
                    commandAddLocator.CallResult(commandResult);
                    break;
                case "GetCashierInfo":
                    commandGetCashierInfo.CallResult(commandResult);
                    break;
                case "RegisterCashier":
                    commandRegisterCashier.CallResult(commandResult);
                    break;
                case "UnregisterCashier":
                    commandUnregisterCashier.CallResult(commandResult);
                    break;
                case "OpenDayFr":
                    commandOpenDayFr.CallResult(commandResult);
                    break;
                case "CloseDayFr":
                    commandCloseDayFr.CallResult(commandResult);
                    break;
                case "StartConfigUpdate":
                    commandStartConfigUpdate.CallResult(commandResult);
                    break;
                case "CloseUiApplication":
                    commandCloseUiApplication.CallResult(commandResult);
                    break;
                case "StopEditSession":
                    commandStopEditSession.CallResult(commandResult);
                    break;
                case "ReportMarkup":
                    commandReportMarkup.CallResult(commandResult);
                    break;
                case "PrintReport":
                    commandPrintReport.CallResult(commandResult);
                    break;
                case "AddQR":
                    commandAddQr.CallResult(commandResult);
                    break;
                // Case strings do not always match field names: "ApplyLoyaltyPoints" and
                // "CancelApplyLoyaltyPoints" reach the loyalty commands, "TryCancelBill" reaches
                // commandCancelBill and "GetExpiredKitchenOrders" reaches
                // commandExpiredOrdersMiniOrb, so search by the string when tracing a result.
                case "ApplyLoyaltyPoints":
                    commandApplyLoyalty.CallResult(commandResult);
                    break;
                case "CancelApplyLoyaltyPoints":
                    commandCancelApplyLoyalty.CallResult(commandResult);
                    break;
                case "DeleteQR":
                    commandDeleteQr.CallResult(commandResult);
                    break;
                case "AddPromoProducts":
                    commandAddPromoProducts.CallResult(commandResult);
                    break;
                case "EmployeeTabNumber":
                    commandEmployeeTabNumber.CallResult(commandResult);
                    break;
                case "GetLastOrder":
                    Controller.GetLastOrderResult(commandResult);
                    break;
                case "GetCachedSavedOrders":
                    Controller.GetAutoOrdersResult(commandResult);
                    break;
                case "GetCachedMobileOrders":
                    commandGetCachedMobileOrders.CallResult(commandResult);
                    break;
                case "GetCancelledCachedMobileOrders":
                    commandGetCancelledCachedMobileOrders.CallResult(commandResult);
                    break;
                case "CreateEmptyKitchenOrder":
                    commandCreateEmptyKitchenOrder.CallResult(commandResult);
                    break;
                case "CheckIfMultiOrderAllowed":
                    commandCheckIfMultiOrderAllowed.CallResult(commandResult);
                    break;
                case "MarkOrderAsAdditional":
                    commandMarkOrderAsAdditional.CallResult(commandResult);
                    break;
                case "PayExternalOrder":
                    commandPayExternalOrder.CallResult(commandResult);
                    break;
                case "StornoCurrentOrderProducts":
                    commandStornoCurrentOrderProducts.CallResult(commandResult);
                    break;
                // Both last-order searches on the terminal share one controller handler.
                case "FindLastSaveOrderOnTerminal":
                case "FindLastOrderOnTerminal":
                    Controller.FindLastOrderResult(commandResult);
                    break;
                case "PrintCloseSessionCheck":
                    commandPrintCloseSessionCheck.CallResult(commandResult);
                    break;
                case "PayDeliveryOrder":
                    Controller.ProcessPayDeliveryOrderCommand(commandResult);
                    break;
                case "DeleteAllExternalPaymentItems":
                    commandDeleteAllExternalPaymentItems.CallResult(commandResult);
                    break;
                case "GetAvailableCombo":
                    Controller.GetAvailableComboResult(commandResult);
                    break;
                // BumpTerminal carries its sub-action as a second word, so its result is parsed
                // further in ProcessBumpResult rather than by a command object.
                case "BumpTerminal":
                    ProcessBumpResult(commandResult);
                    break;
                case "PrintOrderItems":
                    commandPrintOrderItems.CallResult(commandResult);
                    break;
                case "CallKdsBalancerPlugin":
                    commandCallKdsBalancerPlugin.CallResult(commandResult);
                    break;
                case "TryCancelBill":
                    commandCancelBill.CallResult(commandResult);
                    break;
                case "ForceCloseOrder":
                    commandForceCloseOrder.CallResult(commandResult);
                    break;
                case "DeleteHungOrders":
                    commandDeleteHungOrders.CallResult(commandResult);
                    break;
                case "GetOrderTips":
                    commandGetOrderTips.CallResult(commandResult);
                    break;
                case "GetKitchenStatuses":
                    commandGetKitchenStatuses.CallResult(commandResult);
                    break;
                case "GetKitchenTerminals":
                    commandGetKitchenTerminals.CallResult(commandResult);
                    break;
                case "SwitchKitchen":
                    commandSwitchKitchen.CallResult(commandResult);
                    break;
                case "GetExpiredKitchenOrders":
                    commandExpiredOrdersMiniOrb.CallResult(commandResult);
                    break;
            }
        }

        /// <summary>
        /// Recovers the sub-action from the full command name, closes the wait message and reports
        /// failures. On success it stores the payload for that sub-action and switches the screen.
        /// </summary>
        private void ProcessBumpResult(CommandResult commandResult)
        {
            // Removes the "BumpTerminal " prefix with its trailing space, so "BumpTerminal
            // МенюСбрВыбрТерм" becomes "МенюСбрВыбрТерм"; a bare "BumpTerminal" with no sub-action
            // stays unchanged and matches none of the branches below.
            var commandWithoutExtraValue = commandResult.CommandName.Replace("BumpTerminal ", "");
            // The wait message is closed before the result is inspected, so it disappears on
            // success and failure alike.
            BumpHideWait();
            // Any result type other than Ok shows the same not-supported message whatever the
            // failure was, and nothing is stored or switched.
            if (commandResult.CommandResultType != CommandResultTypes.Ok)
            {
                BumpShowCommandError();
                return;
            }
            // Load status arrives as JSON, unlike the XML used for the terminal list; it is parsed
            // here only to detect the error form, and an error stops processing before the status
            // screen opens.
            if (commandWithoutExtraValue == "МенюСбрСтатусЗагрузки")
            {
                var parsedLoadStatus = JsonConvert.DeserializeObject<System.Collections.Generic.List<BumpLoadStepDto>>(commandResult.Value);
                if(IsGetLoadStateError(parsedLoadStatus))
                {
                    BumpShowLoadStateError();
                    return;
                }
            }
            // The expected name comes from the enum member's name via ToString, while the other
            // two sub-actions are compared with string literals.
            if (commandWithoutExtraValue == Id.МенюСбрВыбрТерм.ToString())
            {
                // The terminal list is stored on the controller before the screen switches to the
                // terminal selection state, keeping the current Screen value.
                Controller.BumpTerminals = XmlSerializerHelper.Deserialize<BumpTerminalDto[]>(commandResult.Value);
                Controller.ChangeScreen(Controller.Screen, WindowState.BumpSelectTerminal, true);
            }
            // Setting a terminal needs no payload handling; a successful result just returns to
            // the previous screen.
            if (commandWithoutExtraValue == "МенюСбрУстТерм")
            {
                Controller.ShowPreviousScreen();
            }
            // Second check of the same sub-action, reached only when the error test above did not
            // return. The screen switches with an empty screen name, and then the raw JSON text,
            // not the parsed list, is kept as BumpLoadStatusSerialized.
            if (commandWithoutExtraValue == "МенюСбрСтатусЗагрузки")
            {
                Controller.ChangeScreen(string.Empty, WindowState.BumpShowLoadStatus, true);
                Controller.BumpLoadStatusSerialized = commandResult.Value;
            }
        }

        /// <summary>
        /// The error form is a list of exactly one step whose lower-cased text equals "ошибка". For
        /// example, one step "Ошибка" gives true, while an empty list, or two steps where one is
        /// "ошибка", gives false and is shown as normal status.
        /// </summary>
        private bool IsGetLoadStateError(System.Collections.Generic.List<BumpLoadStepDto> parsedLoadStatus)
        {
            return parsedLoadStatus.Count == 1 && parsedLoadStatus[0].StepText.ToLower() == "ошибка";
        }

        /// <summary>
        /// Only a Message window is dismissed, by going back to the previous screen; when another
        /// window is current nothing changes, so no unrelated screen is popped.
        /// </summary>
        private void BumpHideWait()
        {
            if (Controller.WindowState == WindowState.Message)
            {
                Controller.ShowPreviousScreen();
            }
        }

        private void BumpShowCommandError()
        {
            // Shown for every non-Ok bump result, whatever the actual cause.
            Controller.ShowError(InternalMessage.ActionNotSupportedForTerminal);
        }

        private void BumpShowLoadStateError()
        {
            // Shown only when the load status parses to the single error step.
            Controller.ShowError(InternalMessage.TerminalRemoteLoadStateError);
        }

        /// <inheritdoc cref="WindowBase" />
        public void SetState(string state)
        {
            // Forwards the given state to the lunch/breakfast button, the same instance the action
            // processor uses.
            ButtonLunchBreakfast.SaveState(state);
        }
    }
}
