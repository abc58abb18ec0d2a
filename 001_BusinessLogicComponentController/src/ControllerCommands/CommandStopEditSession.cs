/*
 * Handles the end of an order edit session, for which the model returns either the resulting order
 * or an error. CallResult runs the shared order state handler, then splits on the result type. On
 * success the pending user action decides what follows: deleting the order, going on to delivery,
 * finishing a mobile or handed-on order, printing, delivery prepay, or resetting after leaving
 * drive-thru; the returned order is applied last, and only while the state is still
 * WaitForOrderUpdate. On failure the previous order is restored and an error text is chosen, with
 * separate paths for mobile payment cancel and for drive-thru actions.
 */
using Entities.Enums;
using InterComponentContracts.Dto;
using InterComponentContracts.Dto.Order;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using System;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
    public class CommandStopEditSession : CommandBase
    {
        public CommandStopEditSession(BusinessLogicControllerComponent controller): base(controller) { }

        private void StopEditSessionOk(CommandResult commandResult)
        {
            // Records that a delete request went to the model, so the state set later keeps the
            // model call instead of waiting for an order update.
            var deleteOrderCalled = false;
            // Если был запрос на удаление заказа, то удаляем активный заказ
            if (Controller.ControllerUserAction == Id.УдалЗаказ.ToString())
            {
                // Orders that are PrepareSubTotal or New are not deleted; only their receipt lines
                // are redrawn.
                if (Controller.OrderNew.State != OrderState.PrepareSubTotal && Controller.OrderNew.State != OrderState.New)
                {
                    // The order is finished first, then the delete command is built from OrderNew
                    // and the model is called with it.
                    Controller.FinishOrder();
                    Controller.Function = Controller.OrderNew.DeleteOrder();
                    Controller.ComponentState = ControllerStates.CallModel;
                    deleteOrderCalled = true;
                }
                else
                {
                    Controller.OrderNew.UpdateReceiptLines(Controller.OrderNew.State == OrderState.Sales, false, null, ref Controller.OrderNew.ComboSelected, ref Controller.OrderNew.Selected);
                    Controller.ComponentState = ControllerStates.UpdateView;
                }
                // Delivery mode is left after either branch of a delete request.
                Controller.ExitDeliveryMode();
            }

            if (Controller.ControllerUserAction == Id.ИтогДоставка.ToString())
            {
                // The delivery total action opens the function screen named ВыборСлужбыДоставки.
                Controller.ChangeScreen("ВыборСлужбыДоставки", WindowState.Function);
            }
            if (Controller.IsEmployeeFoodModeExitAfterEditSession)
            {
                Controller.IsEmployeeFoodModeExitAfterEditSession = false;
            }

            // Every successful edit session completes any pending deletion count and clears
            // BeforeAuthFunction, whatever the action.
            DeletionCountHelper.FinishDeletion();
            Controller.BeforeAuthFunction = String.Empty;
            // The returned order is applied at the end only if the steps below leave this state
            // unchanged. An order being deleted is not applied: its delete goes to the model, also
            // after leaving delivery mode has redrawn the screens.
            Controller.ComponentState = deleteOrderCalled ? ControllerStates.CallModel : ControllerStates.WaitForOrderUpdate;

            // Особые действия в зависимости от действия пользователя
            if (Controller.ControllerUserAction.StartsWith(Id.ОтменОплМоб.ToString()) || Controller.ControllerUserAction == Id.ОтменМобЗак.ToString())
            {
                // Cancelling a mobile payment or a mobile order shows the previous screen with
                // true, keeps the order id for the multi-order, finishes the order and turns
                // multi-order mode off.
                Controller.ShowPreviousScreen(true);
                Controller.SaveOrderIdForMultiOrder();
                Controller.FinishOrder();
                Controller.MultiOrder = false;
            }
            else if (Controller.ControllerUserAction.StartsWith(Id.СохранМобЗак.ToString()))
            {
                Controller.ShowPreviousScreen(false);
                Controller.ShowPreviousScreen(false);
                // Saved, the order is handed on: finished here also on a terminal that takes payment,
                // where OrderNew.Load keeps a saved order open to be paid.
                Controller.FinishOrder();
            }
            else if (Controller.ControllerUserAction == Id.ПЕРЕДАЧА.ToString())
            {
                // Handed on, the order is finished here once the host takes it on (OrderNew.Load).
                Controller.ShowPreviousScreen(true);
            }
            else if (Controller.ControllerUserAction == Id.Печать.ToString())
            {
                Controller.ShowPreviousScreen(false);
                Controller.SaveOrderIdForMultiOrder();
            }
            else if (Controller.ControllerUserAction.StartsWith("DeliveryNumberEntered"))
            {
                Controller.ProcessDeliveryOrderPrePayCommandResult(commandResult);
            }
            else if (Controller.ControllerUserAction == Id.АвтЗакВых.ToString() || Controller.ControllerUserAction == Id.DriveThruUnprocessingCancelOrder.ToString())
            {
                // Leaving drive-thru, or cancelling an unprocessed drive-thru order, starts a
                // fresh OrderNew, redraws its receipt lines and clears AdditionalScreen before
                // stepping back.
                Controller.OrderNew = new OrderNew(Controller);
                Controller.OrderNew.UpdateReceiptLines(Controller.OrderNew.State == OrderState.Sales, false, null, ref Controller.OrderNew.ComboSelected, ref Controller.OrderNew.Selected);
                Controller.AdditionalScreen = string.Empty;
                Controller.ShowPreviousScreen(false);
            }

            // Обработка в зависимости от результата выполнения команды
            if (Controller.ComponentState == ControllerStates.WaitForOrderUpdate)
            {
                // Example: after a delete request the state is CallModel, so the returned order is
                // skipped. After an edit whose action matches no branch above, the state stays
                // WaitForOrderUpdate and the XML is applied.
                if (!string.IsNullOrWhiteSpace(commandResult.Value))
                {
                    var newOrderDto = XmlSerializerHelper.Deserialize<OrderDto>(commandResult.Value);
                    Controller.ProcessOrderChanged(newOrderDto);
                }

                else Controller.Log.Error("Данные о заказе отсутствуют.");
            }
        }

        private void StopEditSessionFailed(CommandResult commandResult)
        {
            // Only an exact match on the mobile payment cancel action takes this path. It shows
            // the model's message when that message is meant for the UI, otherwise switches to the
            // Error window, and returns before any order restore.
            if (Controller.ControllerUserAction.Equals(Id.ОтменОплМоб.ToString()))
            {
                if (commandResult.IsMessageNeedToShowInUi)
                {
                    Controller.ShowError(commandResult.ErrorMessage);
                }
                else
                {
                    Controller.ChangeScreen(string.Empty, WindowState.Error);
                    Controller.ComponentState = ControllerStates.UpdateView;
                }
                return;
            }

            // Any action starting with DriveThru, or the processed unprocessing payment action,
            // resets the unprocessed payment flag, attempt count and timer, finishes the order,
            // resets the screens and reports that the order is open on another cash register.
            if (Controller.ControllerUserAction.StartsWith("DriveThru") ||
                Controller.ControllerUserAction == Id.PaymentDriveThruUnprocessingProcessed.ToString())
            {
                Controller.NeedUnprocessPaymentBeforeOpenOrder = false;
                Controller.UnprocessPaymentAttempt = 1;
                Controller.WorkingTimestampService.ResetPaymentBeginningTime();
                Controller.FinishOrder();
                Controller.ResetScreens();
                Controller.ShowError(InternalMessage.OrderOpenedOnAnotherCashRegister);
            }
            else
            {
                // Other failures drop any combo in progress before the earlier order is reloaded.
                Controller.OrderNew.IsMakeComboOnProcess = false;
                Controller.OrderNew.MakeComboStep = 0;
                // Если нам прислали неверные данные тот возвращаем то, что было раньше
                Controller.ProcessOrderLoad(Controller.RestorePreviousOrder());
                Controller.EditingError = true;
                // The checks run in order and the first match wins. The stop-list product text
                // passes through unchanged. A message starting with the closed-order setting, or
                // containing "closed" in any case, maps to NoCurrentOrderForButton. Messages
                // starting with the ingredient stop-list, unknown product or НЕТ СВЯЗИ prefixes
                // pass through, and anything else, including a null message, gets the generic
                // add-or-change failure text.
                if (commandResult.ErrorMessage == InternalMessage.ProductInStopListSaleImpossible)
                {
                    Controller.ErrorMsg = commandResult.ErrorMessage;
                }
                else if ((commandResult.ErrorMessage != null &&
                          commandResult.ErrorMessage.StartsWith(Controller.Settings.Exceptions.ErrorChangeClosedOrder)) ||
                         (commandResult.ErrorMessage != null && commandResult.ErrorMessage.ToUpper().Contains("Closed".ToUpper())))
                {
                    Controller.ErrorMsg = InternalMessage.NoCurrentOrderForButton;
                }
                else if (commandResult.ErrorMessage != null && (commandResult.ErrorMessage.StartsWith(InternalMessage.IngredientsInStopListSaleImpossible)
                                                             || commandResult.ErrorMessage.StartsWith(InternalMessage.ProductNotFoundNotSold)))
                {
                    Controller.ErrorMsg = commandResult.ErrorMessage;
                }
                else if (commandResult.ErrorMessage != null && commandResult.ErrorMessage.StartsWith("НЕТ СВЯЗИ"))
                {
                    Controller.ErrorMsg = commandResult.ErrorMessage;
                }
                else
                    Controller.ErrorMsg = "Не удалось добавить продукт или изменить заказ.";

                // On failure the pending deletion is aborted, where success calls FinishDeletion
                // instead.
                DeletionCountHelper.AbortDeletion();
                Controller.BeforeAuthFunction = String.Empty;
                Controller.ShowError(Controller.ErrorMsg);
                // The order is removed if it is empty after the restore.
                Controller.DeleteOrderIfEmpty();
            }
        }

        public override void CallResult(CommandResult commandResult)
        {
            // The shared state handler runs before either path. Only Ok counts as success, so
            // Warning goes to the failure path just like Error.
            OrderStateHandler(commandResult);
            if (commandResult.CommandResultType != Brarovo.Front.Api.TordeNo.Common.Enums.CommandResultTypes.Ok)
                StopEditSessionFailed(commandResult);
            else
                StopEditSessionOk(commandResult);
        }
    }
}
