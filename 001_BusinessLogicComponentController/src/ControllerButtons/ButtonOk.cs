/*
 * Handles OK on a message window. It first removes the modal window, then walks a fixed chain of
 * pending flags and retry commands left by earlier operations, acting on the first one set. The
 * actions are: reloading the order after an editing error, retrying payment or forced close,
 * replaying a suggested combo, resuming a flow after a loyalty cancellation, repeating discount or
 * delivery entry, a cash register day shift, and reprinting a non-fiscal receipt. A restore
 * needing manager authorization is handled afterwards, and the listed one-shot flags and retry
 * commands are then cleared.
 */
using System;
using BusinessLogicComponent.Controller.ControllerWindows;
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Нажатие кнопки ОК на окне
    /// </summary>
    public class ButtonOk : ButtonBase
    {
        #region Private and internal fields, properties, constructor
        /// <summary>
        /// Window whose ProcessPosUserAction reruns a repeated discount or delivery entry; it is
        /// used only in those two branches.
        /// </summary>
        private readonly WindowBase windowBase;
        public ButtonOk(BusinessLogicControllerComponent controller, WindowBase windowBase) : base(controller)
        {
            this.windowBase = windowBase;
        }
        #endregion

        #region Public and internal methods

        /// <summary>
        /// Continues a restore that needs manager authorization, chosen by the action of the window
        /// being closed. Confirming the pause deletes the order's items, or the order itself when
        /// there are none. The restore message opens the manager-permission window. Any other
        /// action shows a confirmation message saying authorization is required.
        /// </summary>
        private void NeedManagerAuthAfterRestorePosOk()
        {
            // Закрытие предупреждения о пустом заказе, открываем экран РазрешениеМенеджера
            if (Controller.ControllerUserAction == Id.PauseOrderConfirm.ToString())
            {
                Controller.WriteOffPaymentTypeSelected = string.Empty;
                Controller.ResetScreens();

                // When DeleteAllItems gives no command, the order has no items and DeleteOrder
                // provides the command instead.
                Controller.OrderNew.DeleteAllItems(out Controller.Function);
                // если функция не нашлась, значит заказ пустой и можно вызывать удаление
                if (string.IsNullOrEmpty(Controller.Function))
                {
                    Controller.Function = Controller.OrderNew.DeleteOrder(false);
                }

                // Only this branch clears the flag; the other two leave it set, so a later OK
                // comes back into this method.
                Controller.NeedManagerAuthAfterRestorePos = false;
                Controller.ComponentState = ControllerStates.CallModel;
            }
            else
            if (Controller.ControllerUserAction == Id.MessageToRestoreCurrentOrder.ToString())
            {
                // The pending action is recorded and the prompt text is set before the
                // ManagerApprove window opens over the current screen.
                Controller.ActionWithManagerPermissions = "needManagerAuthAfterRestorePos";
                Controller.SetManagerAuthText(InternalMessage.EnterManagerId);
                Controller.ChangeScreen(Controller.Screen, WindowState.ManagerApprove, true);
            }
            else
            {
                Controller.ShowConfirmMessage(InternalMessage.ContinueOperationManagerAuthRequired);
            }
        }
        public override void Action()
        {
            Controller.RemoveModalWindow();

            // Only the first matching condition of this else-if chain runs, so the order sets
            // priority. For example, an editing error wins over a pending payment retry, which
            // wins over a delete retry, and so on down to the receipt reprint.
            if (Controller.EditingError)
            {
                Controller.ProcessOrderLoad(Controller.RestorePreviousOrder(), false);
            }
            else
                if (!string.IsNullOrWhiteSpace(Controller.PaymentRetryCommand))
                {
                    Controller.Function = Controller.OrderNew.UnprocessPayment();
                    Controller.ComponentState = ControllerStates.CallModel;
                }
                else
                    if (!String.IsNullOrEmpty(Controller.DeleteRetryCommand))
                    {
                        Controller.Function = Controller.OrderNew.ForceCloseOrder();
                        Controller.ComponentState = ControllerStates.CallModel;
                    }
                    else
                        if (!string.IsNullOrEmpty(Controller.ComboPossibleCommand))
                        {
                            // The stored combo command is replayed as the current user action,
                            // with the auto-combo ConfirmStatus set to false before the replay.
                            Controller.ControllerUserAction = Controller.ComboPossibleCommand; ;
                            Controller.AutoCombos.ConfirmStatus = false;
                            Controller.ProcessPosUserAction();
                        }
                        else
                            if (Controller.NeedForceCloseAfterOnClickOk == true)
                            {
                                Controller.Function = Controller.OrderNew.ForceCloseOrder();
                                Controller.ComponentState = ControllerStates.CallModel;
                            }
                            else
                                if (Controller.NeedReturnToEditAfterCancelLoyalty)
                                {
                                    // Each loyalty follow-up flag is cleared before its action
                                    // runs, so the follow-up happens once; these flags are not in
                                    // the clear list at the end.
                                    Controller.NeedReturnToEditAfterCancelLoyalty = false;
                                    Controller.ReturnToEditFromTender();
                                }
                                else
                                    if (Controller.NeedReturnToListAfterCancelLoyalty)
                                    {
                                        Controller.NeedReturnToListAfterCancelLoyalty = false;
                                        Controller.ReturnToOrdersListYes();
                                    }
                                    else
                                        if (Controller.NeedReturnToPrepareSalesAfterCancelLoyalty)
                                        {
                                            Controller.NeedReturnToPrepareSalesAfterCancelLoyalty = false;
                                            Controller.Function = Controller.OrderNew.PrepareSalesState();
                                            Controller.ComponentState = ControllerStates.CallModel;
                                        }
                                        else
                                        if (Controller.NeedReturnToDriveThruAfterCancelLoyalty)
                                        {
                                            Controller.NeedReturnToDriveThruAfterCancelLoyalty = false;
                                            Controller.ReturnToDriveThru();
                                        }
                                        else
                                            if (Controller.RepeatEnteringOutsourceDiscountMode)
                                            {
                                                // The flag is reset before the replayed action runs,
                                                // so if that action sets it again, the new value
                                                // survives; the clear list below does not touch it.
                                                Controller.RepeatEnteringOutsourceDiscountMode = false;
                                                Controller.ControllerUserAction = Id.ОбедСоСкидкой.ToString();
                                                windowBase.ProcessPosUserAction();
                                            }
                                            else
                                                if (Controller.RepeatDeliveryMode)
                                                {
                                                    Controller.RepeatDeliveryMode = false;
                                                    // Delivery entry is repeated the same way, by
                                                    // replaying the delivery action through the window.
                                                    Controller.ControllerUserAction = Id.Доставка.ToString();
                                                    windowBase.ProcessPosUserAction();
                                                }
                                                else
                                                    if (Controller.AutoShiftDayFr)
                                                    {
                                                        // AutoShiftDayFr is reset here because the clear
                                                        // list below does not include it.
                                                        Controller.AutoShiftDayFr = false;
                                                        Controller.Function = "AutoShiftCashRegisterSession ";
                                                        Controller.ChangeToPreloaderBeforeCallModel(false);
                                                    }
                                                    else
                                                        if (Controller.NeedRetryPrintNonFiscalReceipt)
                                                        {
                                                            Controller.NeedRetryPrintNonFiscalReceipt = false;
                                                            // The receipt print time in the order's external
                                                            // data is reset to DateTime.MinValue in round-trip
                                                            // "O" format, and the model is called to store it.
                                                            Controller.Function = Controller.OrderNew.InternalOrder.SetOrderExternalData("NonFiscalReceiptPrintTime", DateTime.MinValue.ToString("O"), false);
                                                            Controller.ComponentState = ControllerStates.CallModel;
                                                        }
            // условие должно стоять тут, так как при нажатии ОК на окне сообщения об открытии заказа
            // для очистки экранов не должен обрабатываться
            if (Controller.NeedManagerAuthAfterRestorePos)
            {
                // Runs regardless of which chain branch acted above, so this call can set Function
                // and ComponentState too.
                NeedManagerAuthAfterRestorePosOk();
            }

            // The listed retry commands and flags are cleared on every OK, whichever branch ran,
            // so none of them is replayed by a later OK. The loyalty, repeat, shift and reprint
            // flags are reset inside their own branches instead.
            Controller.PaymentRetryCommand = string.Empty;
            Controller.FiscalizationRetryCommand = string.Empty;
            Controller.DeleteRetryCommand = string.Empty;
            Controller.ComboPossibleCommand = string.Empty;
            Controller.EditingError = false;
            Controller.OpenDayFr = false;
            Controller.CloseDayFr = false;
            Controller.UnregisterCashier = false;
            Controller.GetCashierInfo = false;
            Controller.ConfirmOrderList = false;
            Controller.SkipCar = false;
            Controller.IsAutoOrdersGetAttempt = false;
            Controller.TimeRecorder = false;
            Controller.TimeRecorderUpdateEmployees = false;
            Controller.TimeRecorderCountAttendances = false;
            Controller.RemoveProductUserActionCommand = String.Empty;


        }
        #endregion

        #region Private methods
        #endregion
    }
}
