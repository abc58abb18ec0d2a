/*
 * Handles the results of commands sent to the model side, with one class per command; each class
 * derives from CommandBase and overrides CallResult to read a CommandResult and update the shared
 * controller it got in its constructor. Results are branched on CommandResultType, and XML
 * payloads in Value are turned into DTOs with XmlSerializerHelper. The handlers then change
 * screens, show errors or confirmations, and set ComponentState. Where a follow-up call is needed,
 * a handler stores the next command text in Controller.Function and sets ComponentState to
 * CallModel in that order. CommandForceCloseOrder reuses CommandDeleteLastOrder.ActionsAfterDelete
 * through the controller's window, so both share the same clean-up after an order is removed.
 */
using System;
using System.Linq;
using BusinessLogicComponent.Controller.ControllerWindows;
using Entities.DirtyModels;
using Entities.Enums;
using InterComponentContracts.Dto;
using InterComponentContracts.Dto.Kitchen;
using InterComponentContracts.Dto.Order;
using InterComponentContracts.Dto.Promo;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Windows = Brarovo.Front.Api.TordeNo.Common.Windows;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
    /// <summary>
    /// Закрытие смены
    /// </summary>
    public class CommandCloseDayFR : CommandBase
    {
        public CommandCloseDayFR(
            BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        /// <summary>
        /// Returns to the previous screen whatever the outcome. Ok clears ConfirmMsg and reports
        /// success, and any other result type shows the returned ErrorMessage; both messages pass
        /// false as the second argument, the saveState flag.
        /// </summary>
        public override void CallResult(CommandResult commandResult)
        {
            Controller.ShowPreviousScreen(false);
            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                // ConfirmMsg is cleared only on success, so a failed close leaves any pending
                // confirmation text in place.
                Controller.ConfirmMsg = string.Empty;
                Controller.ShowError(InternalMessage.OperationCompletedSuccessfully, false);
                return;
            }

            Controller.ShowError(commandResult.ErrorMessage, false);
        }
    }

    /// <summary>
    /// Заглушка для закрытия приложения
    /// </summary>
    public class CommandCloseUiApplication : CommandBase
    {
        public CommandCloseUiApplication(
            BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        /// <summary>
        /// Ignores the result type: success and failure both turn off configuration reloading, ask
        /// for a view update and go back one screen.
        /// </summary>
        public override void CallResult(CommandResult commandResult)
        {
            Controller.Log.Trace("Processing result of {commandName} command.", "CloseUiApplication");
            Controller.NeedReloadConfigurationData = false;
            Controller.ComponentState = ControllerStates.UpdateView;
            Controller.ShowPreviousScreen(false);
        }
    }

    public class CommandCreateDeliveryOrder : CommandBase
    {
        public CommandCreateDeliveryOrder(
            BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        /// <summary>
        /// Only Ok, Warning and Error are handled, and any other result type leaves the controller
        /// untouched. Ok records the new order and hands it to ProcessOrderChanged. Warning and
        /// Error both clear Function, but only Error also finishes the order.
        /// </summary>
        public override void CallResult(CommandResult commandResult)
        {
            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                // The order number and id shown on the current order come from the XML in Value;
                // both are converted to strings for SetOrderNumber.
                var orderDto = XmlSerializerHelper.Deserialize<OrderDto>(commandResult.Value);
                Controller.OrderNew.SetOrderNumber(orderDto.OrderNumber.ToString(), orderDto.Id.ToString());
                // The delivery-specific step: the order's delivery info is marked Created before
                // the controller starts waiting for updates.
                Controller.OrderNew.DeliveryInfo.State = DeliveryOrderStates.Created;
                // The waiting flag and WaitForOrderUpdate state are set before ProcessOrderChanged
                // runs, so that call sees the controller already waiting for the created order.
                Controller.WaitForOrderCreation = true;
                Controller.ComponentState = ControllerStates.WaitForOrderUpdate;
                if (!string.IsNullOrWhiteSpace(commandResult.Value))
                {
                    var fullOrder = XmlSerializerHelper.Deserialize<OrderDto>(commandResult.Value);
                    Controller.ProcessOrderChanged(fullOrder, true);
                }
                else
                    Controller.Log.Error($"Данные о заказе отсутствуют.");
            }
            else if (commandResult.CommandResultType == CommandResultTypes.Warning)
            {
                // Only this exact warning text changes terminal data. CashRegisterStatus becomes
                // 2, and CashTerminalData is serialized again so SerializedTerminalData matches
                // the changed object.
                if (commandResult.WarningMessage.Equals(InternalMessage.CannotCreateOrderCashSessionExceeded))
                {
                    Controller.CashTerminalData.CashRegisterStatus = 2;
                    Controller.SerializedTerminalData =
                        XmlSerializerHelper.Serialize(Controller.CashTerminalData);
                }

                // A warning keeps the order open: the message is shown with saveState true and
                // Function is cleared, but FinishOrder is not called here.
                Controller.ShowError(commandResult.WarningMessage, true);
                Controller.Function = string.Empty;
            }
            else if (commandResult.CommandResultType == CommandResultTypes.Error)
            {
                // IsMessageNeedToShowInUi chooses between the model's own error text and a fixed
                // fallback message.
                var message = commandResult.IsMessageNeedToShowInUi
                    ? commandResult.ErrorMessage
                    : "Не удалось создать заказ доставки.";
                Controller.ShowError(message, true);
                Controller.Function = string.Empty;
                // An error ends the order after the message is shown and Function is cleared, so
                // no follow-up command is left for it.
                Controller.FinishOrder();
            }
        }
    }

    /// <summary>
    /// Создание пустого заказа для кухни
    /// </summary>
    public class CommandCreateEmptyKitchenOrder : CommandBase
    {
        public CommandCreateEmptyKitchenOrder(
            BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        /// <summary>
        /// Ok on a non-payment terminal moves on to the CountMoney step. Ok on a payment terminal,
        /// and any failure, both reset the screens, finish the order and send DeleteOrder's
        /// command. Only failure also shows KitchenOrderCreationFailed.
        /// </summary>
        public override void CallResult(CommandResult commandResult)
        {
            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                if (!Controller.OrderNew.DriveThruLogic.IsPaymentTerminal())
                {
                    // The CountMoney window id is written as the user action and processed at
                    // once, so the flow continues as if that action had been chosen on screen.
                    Controller.ControllerUserAction = Windows.Id.CountMoney.ToString();
                    Controller.ProcessPosUserAction();
                }
                else
                {
                    Controller.ResetScreens();
                    Controller.FinishOrder();
                    // DeleteOrder returns the command text that becomes Function; CallModel is set
                    // after it, so the state change always goes with a filled Function.
                    Controller.Function = Controller.OrderNew.DeleteOrder();
                    Controller.ComponentState = ControllerStates.CallModel;
                }
            }
            else
            {
                Controller.ResetScreens();
                Controller.ShowError(InternalMessage.KitchenOrderCreationFailed, saveState: true);
                Controller.FinishOrder();
                Controller.Function = Controller.OrderNew.DeleteOrder();
                Controller.ComponentState = ControllerStates.CallModel;
            }
        }
    }

    public class CommandCreateOrder : CommandBase
    {
        public CommandCreateOrder(
            BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        /// <summary>
        /// Follows the same Ok path as the delivery variant but leaves the delivery state alone.
        /// The cash-session check is in the Error branch, and since no Warning branch exists,
        /// warning results cause no change.
        /// </summary>
        public override void CallResult(CommandResult commandResult)
        {
            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                var orderDto = XmlSerializerHelper.Deserialize<OrderDto>(commandResult.Value);

                Controller.OrderNew.SetOrderNumber(orderDto.OrderNumber.ToString(), orderDto.Id.ToString());
                Controller.WaitForOrderCreation = true;
                Controller.ComponentState = ControllerStates.WaitForOrderUpdate;
                if (!string.IsNullOrWhiteSpace(commandResult.Value))
                {
                    var fullOrder = XmlSerializerHelper.Deserialize<OrderDto>(commandResult.Value);
                    Controller.ProcessOrderChanged(fullOrder, true);
                }
                else
                    Controller.Log.Error($"Данные о заказе отсутствуют.");
            }
            else if (commandResult.CommandResultType == CommandResultTypes.Error)
            {
                // The cash-session error marks CashRegisterStatus as 2 and serializes the terminal
                // data again before the usual error handling below.
                if (commandResult.ErrorMessage.Equals(InternalMessage.CannotCreateOrderCashSessionExceeded))
                {
                    Controller.CashTerminalData.CashRegisterStatus = 2;
                    Controller.SerializedTerminalData =
                        XmlSerializerHelper.Serialize(Controller.CashTerminalData);
                }

                var message = commandResult.IsMessageNeedToShowInUi
                    ? commandResult.ErrorMessage
                    : "Не удалось создать заказ.";
                Controller.ShowError(message, true);
                Controller.Function = string.Empty;
                Controller.FinishOrder();
            }
        }
    }

    public class CommandDeleteAllExternalPaymentItems : CommandBase
    {
        public CommandDeleteAllExternalPaymentItems(
            BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        /// <summary>
        /// A failed deletion is only logged. The branch below runs for any result, so the mobile
        /// orders list is requested again only when the current user action is the order action
        /// page.
        /// </summary>
        public override void CallResult(CommandResult commandResult)
        {
            if (commandResult.CommandResultType != CommandResultTypes.Ok)
            {
                Controller.Log.Error("Не удалось удалить внешний платеж.");
            }

            if (Controller.ControllerUserAction == Windows.Id.SelectOrderActionPage.ToString())
            {
                // GetMobileOrdersCommand supplies the command text, and CallModel goes with it.
                Controller.Function = Controller.OrderNew.GetMobileOrdersCommand();
                Controller.ComponentState = ControllerStates.CallModel;
            }
        }
    }

    /// <summary>
    /// Команда на удаление зависших заказов
    /// </summary>
    public class CommandDeleteHungOrders : CommandBase
    {
        public CommandDeleteHungOrders(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        /// <summary>
        /// Goes back one screen first. Success only asks for a view update, and any failure shows
        /// the generic ErrorOccurred with saveState true, without the model's own error text.
        /// </summary>
        public override void CallResult(CommandResult commandResult)
        {
            Controller.ShowPreviousScreen(false);
            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                Controller.ComponentState = ControllerStates.UpdateView;
            }
            else
                Controller.ShowError(InternalMessage.ErrorOccurred, true);
        }
    }

    public class CommandDeleteLastOrder : CommandBase
    {
        public CommandDeleteLastOrder(
            BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        /// <summary>
        /// Shared clean-up after an order is removed, also called by CommandForceCloseOrder. It
        /// finishes the order, then at most one of the two branches below runs, because they test
        /// opposite values of ControllerUserAction.
        /// </summary>
        public void ActionsAfterDelete()
        {
            Controller.FinishOrder();
            // A photo deletion is sent only for an active drive-thru order whose car was not
            // skipped, and only when the action did not come from the order action page.
            if (Controller.OrderNew.DriveThruLogic.IsActive() && !Controller.OrderNew.SkipCar)
            {
                if (Controller.ControllerUserAction != Windows.Id.SelectOrderActionPage.ToString())
                {
                    // Example: with an order Guid g, Function becomes "DeletePhoto g" followed by
                    // a newline. The newline is part of the command text.
                    Controller.Function = $"DeletePhoto {Controller.OrderNew.InternalOrder.Guid}\n";
                    Controller.ComponentState = ControllerStates.CallModel;
                }
            }

            // Coming from the order action page, the controller only goes back one screen and no
            // command is sent.
            if (Controller.ControllerUserAction == Windows.Id.SelectOrderActionPage.ToString())
            {
                Controller.ShowPreviousScreen(false);
            }
        }

        /// <summary>
        /// On success the order is finished if needed, marked deleted and its receipt rebuilt.
        /// Approval counters are reset and mode-specific flags are cleared before
        /// ActionsAfterDelete runs. On failure, refund-by-product mode forces the order closed;
        /// every other case keeps a retry command and asks the user to confirm.
        /// </summary>
        public override void CallResult(CommandResult commandResult)
        {
            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                // Any state other than Finished is logged as a warning and the order is finished
                // here, before the order is flagged Deleted.
                if (Controller.OrderNew.State != OrderState.Finished)
                {
                    Controller.Log.Warn("Заказ завершен после удаления удаления.");
                    Controller.FinishOrder();
                }

                Controller.OrderNew.Deleted = true;
                // An empty or blank Value skips the order update; the remaining clean-up runs
                // either way.
                if (!string.IsNullOrWhiteSpace(commandResult.Value))
                {
                    var fullOrder = XmlSerializerHelper.Deserialize<OrderDto>(commandResult.Value);
                    Controller.ProcessOrderChanged(fullOrder, true);
                }

                // Receipt lines are rebuilt with a flag that is true only while the order is in
                // the Sales state. ComboSelected and Selected are passed by ref, so the call can
                // reset the current selection.
                Controller.OrderNew.UpdateReceiptLines(Controller.OrderNew.State == OrderState.Sales, false,
                    null,
                    ref Controller.OrderNew.ComboSelected, ref Controller.OrderNew.Selected);

                // Approvals given for quantity, price limit and deletion count belong to the
                // removed order, so they are reset together with MultiOrder.
                Controller.OrderMaxQuantityWorker.ResetLastApprovedCounter();
                Controller.OrderMaxPriceWorker.ResetLastApprovedLimit();
                Controller.OrderDeletionQuantityWorker.ResetLastApprovedCounter();
                Controller.MultiOrder = false;

                // Screens are reset only when the controller is away from the default screen or
                // manager authorization is pending. The except-error variant keeps any error
                // already on screen.
                if (Controller.Screen != Controller.DefaultScreen || Controller.NeedManagerAuthAfterRestorePos)
                {
                    Controller.ResetScreensExceptError();
                }

                // These three branches are tested in order and at most one runs. Write-off
                // clean-up is skipped for employee food, either as a controller mode or as an
                // order flag.
                if (Controller.IsWriteOffMode && !Controller.IsEmployeeFoodMode &&
                    !Controller.OrderNew.IsEmployeeFood)
                {
                    Controller.WriteOffPaymentTypeSelected = string.Empty;
                    Controller.OrderNew.SetIsWriteOff(false);
                }
                else if (Controller.IsRefundByProductMode)
                {
                    // Clearing the storno flag changes the order, so the receipt lines are rebuilt
                    // again right after.
                    Controller.OrderNew.SetIsStornoProduct(false);
                    Controller.OrderNew?.UpdateReceiptLines(Controller.OrderNew.State == OrderState.Sales, false, null,
                        ref Controller.OrderNew.ComboSelected, ref Controller.OrderNew.Selected);
                }
                else if (Controller.Screen == Windows.Id.ОбедСоСкидкой.ToString() &&
                         Controller.WindowState == WindowState.Products)
                {
                    // Only on the ОбедСоСкидкой screen while product selection is shown does the
                    // controller enter the outsource discount mode again.
                    Controller.RepeatEnteringOutsourceDiscountMode = true;
                }

                ActionsAfterDelete();
            }
            else
            {
                // In refund-by-product mode a failed deletion does not offer a retry. The order is
                // force-closed and the method returns before the confirmation below.
                if (Controller.IsRefundByProductMode)
                {
                    // Если с первого раза сторнировать таргет не получилось, заказ закрывается. И сторнировать никакой другой товар после этого невозможно.
                    Controller.OrderNew.DeleteAllItems(out Controller.Function);
                    // Function takes ForceCloseOrder's command text, which replaces whatever
                    // DeleteAllItems wrote into it through the out parameter.
                    Controller.Function = Controller.OrderNew.ForceCloseOrder();
                    Controller.ComponentState = ControllerStates.CallModel;
                    return;
                }

                // The DeleteOrder command is kept in DeleteRetryCommand, and the model's error
                // text is placed into the DeletionErrorRetry format string for the confirmation.
                Controller.DeleteRetryCommand = Controller.OrderNew.DeleteOrder();
                Controller.ShowConfirmMessage(
                    string.Format(InternalMessage.DeletionErrorRetry, commandResult.ErrorMessage), true);
            }
        }
    }

    public class CommandDeleteQR : CommandBase
    {
        public CommandDeleteQR(
            BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        /// <summary>
        /// Success hands over to DeleteOrderIfEmpty, and failure shows the model's ErrorMessage
        /// with saveState true.
        /// </summary>
        public override void CallResult(CommandResult commandResult)
        {
            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                Controller.DeleteOrderIfEmpty();
            }
            else
            {
                Controller.ShowError(commandResult.ErrorMessage, true);
            }
        }
    }

    /// <summary>
    /// Команда на поиск сотрудника
    /// </summary>
    public class CommandEmployeeTabNumber : CommandBase
    {
        public CommandEmployeeTabNumber(
            BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        /// <summary>
        /// On Ok the employee data is loaded and the view refreshed, then meal rights are checked.
        /// On failure the data is cleared, and a user_not_found error shows the id it carries while
        /// any other error shows the generic message.
        /// </summary>
        public override void CallResult(CommandResult commandResult)
        {
            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                Controller.EmployeeTabNumberData =
                    XmlSerializerHelper.Deserialize<EmployeeTabNumberResult>(commandResult.Value);
                Controller.ComponentState = ControllerStates.UpdateView;

                // The history flag is set before the meal-rights check, so it is set even on data
                // that is about to be discarded.
                Controller.EmployeeTabNumberData.IsHistoryOfOrdersLoaded = true;

                // The check is an exact string comparison with "true": "True", an empty value or
                // null all count as no meal rights.
                if (Controller.EmployeeTabNumberData.IsMealAllowed != "true")
                {
                    Controller.ShowEmployeeFoodError(string.Format(InternalMessage.EmployeeNoMealRights,
                        Controller.EmployeeTabNumberData.TabNumber,
                        Controller.EmployeeTabNumberData.Username));
                    // The data is cleared after the message has used TabNumber and Username, so no
                    // employee stays selected.
                    Controller.EmployeeTabNumberData = null;
                    return;
                }
            }
            else
            {
                Controller.EmployeeTabNumberData = null;
                Controller.ComponentState = ControllerStates.UpdateView;
                if (commandResult != null && commandResult.ErrorMessage.StartsWith("user_not_found"))
                {
                    // Takes the text after the first colon and expects a colon after the prefix.
                    // Example: "user_not_found:1234" gives "1234", and "user_not_found:12:34"
                    // gives only "12".
                    var idUser = commandResult.ErrorMessage.Split(':')[1];

                    Controller.ShowEmployeeFoodError(string.Format(InternalMessage.EmployeeIdNotFoundRetry,
                        idUser));
                    return;
                }

                Controller.ShowEmployeeFoodError(InternalMessage.ErrorOccurred);
            }
        }
    }

    public class CommandExecute : CommandBase
    {
        public CommandExecute(
            BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        /// <summary>
        /// A Value equal to ProcessCompletedInModalMode closes the modal screen whatever the result
        /// type. After that, Ok refreshes the view and anything else shows the error with saveState
        /// true.
        /// </summary>
        public override void CallResult(CommandResult commandResult)
        {
            // The static string.Equals also accepts a null Value, which just counts as no match.
            if (string.Equals(commandResult.Value,
                InternalMessage.ProcessCompletedInModalMode))
            {
                Controller.ShowPreviousScreen(false);
            }

            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                Controller.ComponentState = ControllerStates.UpdateView;
            }
            else
            {
                Controller.ShowError(commandResult.ErrorMessage, true);
            }
        }
    }

    /// <summary>
    /// Команда на получение списка просроченных заказов кухни
    /// </summary>
    public class CommandExpiredKitchenOrders : CommandBase
    {
        public CommandExpiredKitchenOrders(
            BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        /// <summary>
        /// Goes back one screen first. On Ok, a non-empty array opens the expired orders screen and
        /// an empty one shows EmptyExpiredKitchenOrdersResult; both cases then request a view
        /// update, which the failure branch does not.
        /// </summary>
        public override void CallResult(CommandResult commandResult)
        {
            Controller.ShowPreviousScreen(false);
            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                var expiredKitchenOrders = XmlSerializerHelper.Deserialize<ExpiredKitchenOrderDto[]>(commandResult.Value);
                if (expiredKitchenOrders.Length > 0)
                {
                    // The array is stored before the screen change, so the new
                    // ExpiredKitchenOrders screen has the data it lists.
                    Controller.ExpiredKitchenOrders = expiredKitchenOrders;
                    Controller.ChangeScreen("ПросроченныеЗаказыМиниОРБ", WindowState.ExpiredKitchenOrders,
                        true);
                }
                else
                {
                    Controller.ShowError(InternalMessage.EmptyExpiredKitchenOrdersResult, true);
                }

                Controller.ComponentState = ControllerStates.UpdateView;
            }
            else
            {
                Controller.ShowError(commandResult.ErrorMessage, true);
            }
        }
    }

    public class CommandForceCloseOrder : CommandBase
    {
        public CommandForceCloseOrder(
            BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        /// <summary>
        /// On success, refund-by-product mode is left and the receipt rebuilt, the force-close flag
        /// is cleared and screens are reset. The same clean-up as after a normal deletion then
        /// runs. Failure shows a fixed message with saveState true.
        /// </summary>
        public override void CallResult(CommandResult commandResult)
        {
            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                if (Controller.IsRefundByProductMode)
                {
                    Controller.OrderNew.SetIsStornoProduct(false);
                    Controller.OrderNew?.UpdateReceiptLines(Controller.OrderNew.State == OrderState.Sales, false, null,
                        ref Controller.OrderNew.ComboSelected, ref Controller.OrderNew.Selected);
                }

                // The force-close request is satisfied here, so the flag is cleared before the
                // screens are reset.
                Controller.NeedForceCloseAfterOnClickOk = false;
                Controller.ResetScreens();
                ((WindowAny)Controller.Window).CommandDeleteLastOrder.ActionsAfterDelete();
            }
            else
            {
                Controller.ShowError(
                    "При отмене заказа произошла ошибка. Попробуйте еще раз или обратитесь в службу поддержки.",
                    true);
            }
        }
    }

    public class CommandGetCachedMobileOrders : CommandBase
    {
        /// <summary>
        /// Receives the orders from every Ok result, including an empty array.
        /// </summary>
        private readonly MobileOrdersService mobileOrdersService;

        public CommandGetCachedMobileOrders(BusinessLogicControllerComponent controller,
            MobileOrdersService mobileOrdersService)
            : base(controller)
        {
            this.mobileOrdersService = mobileOrdersService;
        }

        /// <summary>
        /// The service gets the deserialized array before the empty check, so an empty result also
        /// reaches ProcessMobileOrdersResult, and then NoAvailableMobileOrder is shown. Failure
        /// shows MobileOrdersRetrievalError.
        /// </summary>
        public override void CallResult(CommandResult commandResult)
        {
            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                var mobileOrders = XmlSerializerHelper.Deserialize<OrderDto[]>(commandResult.Value);
                mobileOrdersService.ProcessMobileOrdersResult(mobileOrders);
                if (!mobileOrders.Any())
                {
                    Controller.ShowError(InternalMessage.NoAvailableMobileOrder, true);
                    return;
                }
            }
            else
            {
                Controller.ShowError(InternalMessage.MobileOrdersRetrievalError, true);
            }
        }
    }

    /// <summary>
    /// Получение отменённых мобильных заказов
    /// </summary>
    public class CommandGetCancelledCachedMobileOrders : CommandBase
    {
        private readonly MobileOrdersService mobileOrdersService;
        /// <summary>
        /// Used only to supply the time gap shown when no cancelled order is found.
        /// </summary>
        private readonly Settings settings;

        public CommandGetCancelledCachedMobileOrders(
            BusinessLogicControllerComponent controller,
            MobileOrdersService mobileOrdersService,
            Settings settings)
            : base(controller)
        {
            // The base constructor has already received the controller when this check runs; a
            // null controller still ends in ArgumentNullException here.
            if (controller == null)
                throw new ArgumentNullException(nameof(controller));
            this.mobileOrdersService = mobileOrdersService ?? throw new ArgumentNullException(nameof(mobileOrdersService));
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
        }

        /// <summary>
        /// Unlike the cached-orders handler, only a non-empty array is passed to the service, and
        /// it is followed by the cancelled order screen.
        /// </summary>
        public override void CallResult(CommandResult commandResult)
        {
            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                var mobileOrders = XmlSerializerHelper.Deserialize<OrderDto[]>(commandResult.Value);
                if (mobileOrders.Any())
                {
                    mobileOrdersService.ProcessMobileOrdersResult(mobileOrders);
                    Controller.ChangeScreen(string.Empty, WindowState.CancelledMobileOrder,
                        true);
                    return;
                }

                // Example: a time gap of 30 in settings is placed into the
                // CancelledMobileOrderNotFound text, so the user sees how far back the search
                // went.
                Controller.ShowError(
                    string.Format(InternalMessage.CancelledMobileOrderNotFound,
                        settings.Common.LookingForAutoClosedMOPOrdersTimeGap), true);
            }
            else
            {
                Controller.ShowError(InternalMessage.MobileOrdersRetrievalError, true);
            }
        }
    }

    public class CommandGetCashierInfo : CommandBase
    {
        public CommandGetCashierInfo(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        /// <summary>
        /// Only Ok and Error are handled. Ok asks the cashier to confirm, with Value added directly
        /// after the prompt text. Error clears the badge, goes back a screen, reopens cashier
        /// number entry and shows the error.
        /// </summary>
        public override void CallResult(CommandResult commandResult)
        {
            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                // The flag is set before the confirmation is shown, so the answer to that dialog
                // can be tied to cashier registration.
                Controller.GetCashierInfo = true;
                Controller.ShowConfirmMessage(InternalMessage.ConfirmCashierRegistration + commandResult.Value, false);
            }
            else if (commandResult.CommandResultType == CommandResultTypes.Error)
            {
                // The badge id is cleared before the number entry screen opens again, so the next
                // attempt starts empty.
                Controller.CashierBadgeId = string.Empty;
                Controller.ShowPreviousScreen(false);
                Controller.ChangeScreen(string.Empty, WindowState.GetCashierNumber, true);
                Controller.ShowError(commandResult.ErrorMessage, true);
            }
        }
    }

    /// <summary>
    /// Команда на получение статуса кухонь
    /// </summary>
    public class CommandGetKitchenStatuses : CommandBase
    {
        /// <summary>
        /// Checks the kitchen data and reports whether it could be used.
        /// </summary>
        private readonly MultipleKitchenService multipleKitchenService;

        public CommandGetKitchenStatuses(BusinessLogicControllerComponent controller,
            MultipleKitchenService multipleKitchenService)
            : base(controller)
        {
            this.multipleKitchenService = multipleKitchenService ??
                                          throw new ArgumentNullException(nameof(multipleKitchenService));
        }

        /// <summary>
        /// Failures are reported at three levels: a failed call shows KdsBalancerCallError, an
        /// Error flag in the result shows its Message or the data-error text, and data the service
        /// rejects shows KdsBalancerDataError. Only accepted data opens the МенюУпрКухн screen.
        /// </summary>
        public override void CallResult(CommandResult commandResult)
        {
            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                var result = XmlSerializerHelper.Deserialize<GetKitchenStatusResult>(commandResult.Value);
                if (!result.Error)
                {
                    if (multipleKitchenService.TryProcessKitchenStatus(result.Kitchens))
                    {
                        Controller.ChangeScreen("МенюУпрКухн", WindowState.Function, true);
                        Controller.ComponentState = ControllerStates.UpdateView;
                    }
                    else
                        Controller.ShowError(InternalMessage.KdsBalancerDataError, saveState: true);
                }
                else
                {
                    Controller.ShowError(
                        !string.IsNullOrWhiteSpace(result.Message) ? result.Message : InternalMessage.KdsBalancerDataError,
                        saveState: true);
                }
            }
            else
                Controller.ShowError(InternalMessage.KdsBalancerCallError, saveState: true);
        }
    }

    /// <summary>
    /// Команда на получение списка терминалов
    /// </summary>
    public class CommandGetKitchenTerminals : CommandBase
    {
        private readonly MultipleKitchenService multipleKitchenService;

        public CommandGetKitchenTerminals(BusinessLogicControllerComponent controller,
            MultipleKitchenService multipleKitchenService)
            : base(controller)
        {
            this.multipleKitchenService = multipleKitchenService ??
                                          throw new ArgumentNullException(nameof(multipleKitchenService));
        }

        /// <summary>
        /// Needs a successful call, no Error flag and at least one terminal. Otherwise the result's
        /// Message is shown if not blank, else KdsBalancerDataError, and a failed call shows
        /// KdsBalancerCallError.
        /// </summary>
        public override void CallResult(CommandResult commandResult)
        {
            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                var result = XmlSerializerHelper.Deserialize<GetKitchenTerminalsResult>(commandResult.Value);
                if (!result.Error && result.Terminals.Any())
                {
                    // The kitchen Guid is the second space-separated token of the command that was
                    // sent. Example: PreviousFunction "Cmd 3f2504e0-4f89-11d3-9a0c-0305e82c3301"
                    // gives that Guid, and a second token that is not a Guid makes Guid.Parse
                    // throw.
                    var guid = Guid.Parse(Controller.PreviousFunction.Split(' ')[1]);
                    multipleKitchenService.ProcessKitchenTerminalsData(guid, result.Terminals);
                    Controller.ChangeScreen(string.Empty, WindowState.MultipleKitchenMonitorConfiguration, true);
                }
                else
                {
                    Controller.ShowError(
                        !string.IsNullOrWhiteSpace(result.Message) ? result.Message : InternalMessage.KdsBalancerDataError,
                        saveState: true);
                }
            }
            else
                Controller.ShowError(InternalMessage.KdsBalancerCallError, saveState: true);
        }
    }

    public class CommandGetOrderTips : CommandBase
    {
        public CommandGetOrderTips(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        /// <summary>
        /// Any exception while reading the Ok result is logged and handled like a missing tip: the
        /// advice service is shown instead. Every path then ends by requesting a view update.
        /// </summary>
        public override void CallResult(CommandResult commandResult)
        {
            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                try
                {
                    var getOrderResult = XmlSerializerHelper.Deserialize<GetOrderTipsDto>(commandResult.Value);

                    // This fixed text stands in when the result has a blank AutoNumber, and it is
                    // shown only when auto id display is enabled.
                    var autoIdentification = "Номер не распознан";

                    if (!string.IsNullOrWhiteSpace(getOrderResult.AutoNumber))
                    {
                        autoIdentification = getOrderResult.AutoNumber;
                    }

                    // A tip is shown only when the suggestion exists and its message is not blank;
                    // otherwise general advice is shown.
                    if (getOrderResult.OrderTipSuggestion != null &&
                        !string.IsNullOrWhiteSpace(getOrderResult.OrderTipSuggestion.TipMessage))
                    {
                        string tipMessage;
                        if (Controller.Settings.CVMService.DisplayingAutoIdEnabled)
                        {
                            // Example: with AutoNumber "A123" and tip "Offer dessert" the text is
                            // "<A123>", a CRLF, then "Offer dessert".
                            tipMessage = $"<{autoIdentification}>\r\n{getOrderResult.OrderTipSuggestion.TipMessage}";
                        }
                        else
                        {
                            tipMessage = $"{getOrderResult.OrderTipSuggestion.TipMessage}";
                        }

                        // The tip is shown through the error display with saveState true.
                        Controller.ShowError(tipMessage, true);
                    }
                    else
                    {
                        Controller.AdviceService.ShowAdvice();
                    }
                }
                catch (Exception exception)
                {
                    Controller.Log.Error(exception);
                    Controller.AdviceService.ShowAdvice();
                }
            }
            else
            {
                Controller.AdviceService.ShowAdvice();
            }

            Controller.ComponentState = ControllerStates.UpdateView;
        }
    }

    /// <summary>
    /// Команда на получение списка заказов
    /// </summary>
    public class CommandGetPastOrdersByParams : CommandBase
    {
        public CommandGetPastOrdersByParams(
            BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        /// <summary>
        /// Goes back one screen first. A Value of "false" in any letter case, or an empty Value,
        /// means no orders; any other text is stored as-is and opens the storno selection screen. A
        /// failed call shows the history error with saveState false.
        /// </summary>
        public override void CallResult(CommandResult commandResult)
        {
            Controller.ShowPreviousScreen(false);
            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                // Example: "False" parses to false and counts as not found, while "true" or an XML
                // list does not count and is passed on.
                if ((bool.TryParse(commandResult.Value, out var isZero) && !isZero) || commandResult.Value.Length < 1)
                {
                    // Screens are removed until the Function window state is reached or the screen
                    // stack is empty, so the not-found message appears over the function menu.
                    while (Controller.WindowState != WindowState.Function &&
                           Controller.ScreenNames.Count > 0)
                        Controller.ShowPreviousScreen(false);

                    Controller.ShowError("Заказы не найдены", saveState: true);
                    return;
                }

                // The raw Value string is stored without being deserialized; the
                // StornoOrderSelection screen reads StornoOrders.
                Controller.StornoOrders = commandResult.Value;
                Controller.ChangeScreen(string.Empty, WindowState.StornoOrderSelection, true);
            }
            else
            {
                Controller.ShowError(InternalMessage.OrderHistoryRetrievalErrorContactSupport, false);
            }
        }
    }
    
    /// <summary>
    /// Команда на получение списка заказов для печати
    /// </summary>
    public class CommandGetPastOrdersByParamsForPrint : CommandBase
    {
        public CommandGetPastOrdersByParamsForPrint(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        /// <summary>
        /// Works exactly like the storno variant above, including the "false" or empty check and
        /// the screen unwinding, but stores the list for cheque printing and opens the print
        /// selection screen.
        /// </summary>
        public override void CallResult(CommandResult commandResult)
        {
            Controller.ShowPreviousScreen(false);
            
            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                if ((bool.TryParse(commandResult.Value, out var isZero) && !isZero) || commandResult.Value.Length < 1)
                {
                    while (Controller.WindowState != WindowState.Function &&
                           Controller.ScreenNames.Count > 0)
                        Controller.ShowPreviousScreen(false);

                    Controller.ShowError("Заказы не найдены", saveState: true);
                    return;
                }
                
                // The raw Value string is kept in PrintChequeOrders for the
                // PrintChequeOrderSelection screen.
                Controller.PrintChequeOrders = commandResult.Value;
                Controller.ChangeScreen(string.Empty, WindowState.PrintChequeOrderSelection, true);
            }
            else
            {
                Controller.ShowError(InternalMessage.OrderHistoryRetrievalErrorContactSupport, false);
            }
        }
    }
}
