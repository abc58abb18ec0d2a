/*
 * Carries out whatever the user just confirmed with Yes. The pending case is read from flags and
 * stored commands on the controller, such as TimeRecorder raised by ButtonTimeSync. Action tests
 * these in a fixed order and handles only the first one that is set, so a later case waits while
 * an earlier one stays set. Most branches clear their flag or command, go back to the previous
 * screen, put a model command into Function and choose a state that calls the model. The last
 * branches go by the current window state; when nothing matches, nothing happens.
 */
using System;
using Entities.Enums;
using NLog;
using Brarovo.Front.Api.TordeNo.Common;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
  public class ButtonYes : ButtonBase
  {
    public ButtonYes(BusinessLogicControllerComponent controller) : base(controller)
    {
    }

    /// <summary>
    /// True while a fiscal day opening or closing awaits confirmation.
    /// </summary>
    private bool IsDayOperation()
    {
      return Controller.OpenDayFr || Controller.CloseDayFr;
    }

    /// <summary>
    /// Opening wins when both flags are set, and only its flag is cleared, so a pending close is
    /// handled by the next Yes. Both cases show the preloader before the model call.
    /// </summary>
    private void ProcessDayOperation()
    {
      if (Controller.OpenDayFr)
      {
        Controller.OpenDayFr = false;
        Controller.Function = "OpenDayFr ";
        Controller.ChangeToPreloaderBeforeCallModel();
      }
      else if (Controller.CloseDayFr)
      {
        Controller.CloseDayFr = false;
        Controller.Function = "CloseDayFr ";
        Controller.ChangeToPreloaderBeforeCallModel();
      }
    }

    private bool IsCashierOperation()
    {
      return Controller.UnregisterCashier || Controller.GetCashierInfo;
    }

    /// <summary>
    /// Unregistering wins over registering and first goes back to the previous screen; registering
    /// appends the stored CashierBadgeId to the command.
    /// </summary>
    private void ProcessCashierOperation()
    {
      if (Controller.UnregisterCashier)
      {
        Controller.ShowPreviousScreen();
        Controller.UnregisterCashier = false;
        Controller.Function = "UnregisterCashier ";
        Controller.ChangeToPreloaderBeforeCallModel();
      }
      else if (Controller.GetCashierInfo)
      {
        Controller.GetCashierInfo = false;
        Controller.Function = "RegisterCashier " + Controller.CashierBadgeId;
        Controller.ChangeToPreloaderBeforeCallModel();
      }
    }

    /// <summary>
    /// Accepting the car skip turns off multi-order and goes back two screens. It then replays the
    /// step as the take-out total "ИтогНаВын", the same id that ButtonTotal compares with.
    /// </summary>
    private void SkipCarYes()
    {
      Controller.SkipCar = false;
      Controller.OrderNew.SavedMultiAllowed = false;
      Controller.MultiOrder = false;
      Controller.ShowPreviousScreen();
      Controller.ShowPreviousScreen();
      Controller.ControllerUserAction = "ИтогНаВын";
      // Only a New or Finished order gets the new sales-state function; any other state shows and
      // logs an error. The model is called whenever Function is non-empty.
      if (Controller.OrderNew.State == OrderState.New || Controller.OrderNew.State == OrderState.Finished)
      {
        Controller.Function = Controller.SetSalesStateNewAndGetFunc(true, false, true, false);
        Controller.GoSubTotalIfNoErrors = string.Empty;
      }
      else
      {
        Controller.ShowError(InternalMessage.OrderInWrongState);
        Controller.Log.Error("Заказ в неправильном состоянии: {0}", Controller.OrderNew.State);
      }

      if (!string.IsNullOrEmpty(Controller.Function))
      {
        Controller.ComponentState = ControllerStates.CallModel;
      }
    }

    /// <summary>
    /// Undoes cash at the orders-list confirmation. After one step back it acts only in the Tender
    /// state. From "Наличные" it goes back again and removes the payments. From "Фискализация" it
    /// goes back, goes back once more if still in Tender, steps the sales state back and reloads
    /// the sauce and modifier choices. Other screens call nothing.
    /// </summary>
    private void RemoveCashYes()
    {
      Controller.ShowPreviousScreen();
      if (Controller.WindowState == WindowState.Tender)
      {
        if (Controller.Screen == "Наличные")
        {
          Controller.ShowPreviousScreen();
          Controller.Function = Controller.OrderNew.RemovePayments();
          Controller.ComponentState = ControllerStates.CallModel;
        }
        else if (Controller.Screen == "Фискализация")
        {
          Controller.ShowPreviousScreen();
          if (Controller.WindowState == WindowState.Tender)
          {
            Controller.ShowPreviousScreen(true);
          }
          Controller.Function = Controller.OrderNew.SetSalesStateBack();
          // The out arguments write the additional screen, choice names, modifier data and promo
          // data straight into the controller's fields.
          Controller.OrderNew.GetSauceOrModificators(out Controller.AdditionalScreen, 
                                                     out Controller.ChooseNames,
                                                     out Controller.ModificatorsDto,
                                                     out Controller.PromoDto);
          Controller.ComponentState = ControllerStates.CallModel;
        }
      }
    }

    private bool IsReturnToOrdersList()
    {
      // Applies only to an order at its total with some cash already paid, at the confirmation
      // that going back clears the payments.
      return Controller.WindowState == WindowState.Confirm
             && Controller.OrderNew.State == OrderState.SubTotal
             && Controller.OrderNew.CashPaid > 0;
    }

    public override void Action()
    {
      if (IsDayOperation())
      {
        ProcessDayOperation();
      }
      else if (IsCashierOperation())
      {
        ProcessCashierOperation();
      }
      else if (Controller.IsAutoOrdersGetAttempt)
      {
        // The flag is cleared before the saved auto orders are requested, so the request is made
        // once.
        Controller.IsAutoOrdersGetAttempt = false;
        Controller.Function = Controller.OrderNew.GetSavedAutoOrders(false);
        Controller.ComponentState = ControllerStates.CallModel;
      }
      else if (Controller.ConfirmOrderList)
      {
        // While loyalty is still Undefined, the loyalty application is cancelled first and
        // NeedReturnToListAfterCancelLoyalty is set in place of returning now; otherwise the
        // return to the orders list happens at once. ConfirmOrderList itself is not cleared here.
        if (Controller.OrderNew.LoyaltyPointsStatus == LoyaltyPointsStatus.Undefined)
        {
          Controller.ChangeToPreloaderBeforeCallModel();
          Controller.NeedReturnToListAfterCancelLoyalty = true;
          Controller.Function = Controller.OrderNew.InternalOrder.GetCancelApplyLoyaltyFunc();
        }
        else
        {
          Controller.ReturnToOrdersListYes();
        }
      }
      else if (Controller.SkipCar)
      {
        SkipCarYes();
      }
      else if (Controller.NeedManagerAuthAfterRestorePos)
      {
        // The pending action name is kept for the manager approval window, which opens on the
        // current screen; NeedManagerAuthAfterRestorePos is not cleared here.
        Controller.ActionWithManagerPermissions = "needManagerAuthAfterRestorePos";
        Controller.SetManagerAuthText(InternalMessage.EnterManagerId);
        Controller.ChangeScreen(Controller.Screen, WindowState.ManagerApprove, false);
      }
      else if (!String.IsNullOrWhiteSpace(this.Controller.PaymentRetryCommand))
      {
        // Each retry command is replayed as Function and then emptied, so it runs once; a
        // whitespace-only command counts as empty. Payment and delete retries call the model after
        // the view update, while fiscalization shows the preloader first.
        Controller.ShowPreviousScreen();
        Controller.Function = Controller.PaymentRetryCommand;
        Controller.ComponentState = ControllerStates.CallModelAfterViewUpdate;
        Controller.PaymentRetryCommand = string.Empty;
      }
      else if (!String.IsNullOrWhiteSpace(this.Controller.FiscalizationRetryCommand))
      {
        Controller.ShowPreviousScreen();
        Controller.Function = Controller.FiscalizationRetryCommand;
        Controller.ChangeToPreloaderBeforeCallModel();
        Controller.FiscalizationRetryCommand = string.Empty;
      }
      else if (!String.IsNullOrWhiteSpace(this.Controller.DeleteRetryCommand))
      {
        Controller.ShowPreviousScreen();
        Controller.Function = Controller.DeleteRetryCommand;
        Controller.ComponentState = ControllerStates.CallModelAfterViewUpdate;
        Controller.DeleteRetryCommand = string.Empty;
      }
      else if (!String.IsNullOrEmpty(Controller.ComboPossibleCommand))
      {
        // The stored combo command is replayed as a user action with AutoCombos.ConfirmStatus set
        // beforehand. It is emptied only after processing returns, unlike the product removal
        // command below, which is emptied before it is replayed.
        Controller.ShowPreviousScreen();
        Controller.ControllerUserAction = Controller.ComboPossibleCommand;
        Controller.AutoCombos.ConfirmStatus = true;
        Controller.ProcessPosUserAction();
        Controller.ComboPossibleCommand = string.Empty;
      }
      else if (IsReturnToOrdersList())
      {
        RemoveCashYes();
      }
      #region Time recorder
      else if (Controller.TimeRecorder)
      {
        Controller.ShowPreviousScreen();
        Controller.TimeRecorder = false;
        Controller.Function = "TimeRecorder ";
        Controller.ChangeToPreloaderBeforeCallModel();
      }
      else if (Controller.TimeRecorderUpdateEmployees)
      {
        Controller.ShowPreviousScreen();
        Controller.TimeRecorderUpdateEmployees = false;
        Controller.Function = "TimeRecorderUpdateEmployees ";
        Controller.ChangeToPreloaderBeforeCallModel();
      }
      else if (Controller.TimeRecorderCountAttendances)
      {
        Controller.ShowPreviousScreen();
        Controller.TimeRecorderCountAttendances = false;
        Controller.Function = "TimeRecorderCountAttendances ";
        Controller.ChangeToPreloaderBeforeCallModel();
      }
      #endregion
      else if (!String.IsNullOrEmpty(Controller.RemoveProductUserActionCommand))
      {
        Controller.ShowPreviousScreen();
        Controller.ControllerUserAction = Controller.RemoveProductUserActionCommand;
        Controller.RemoveProductUserActionCommand = string.Empty;
        Controller.ProcessPosUserAction();
      }
      else if (this.Controller.NeedRetryPrintNonFiscalReceipt)
      {
        Controller.ShowPreviousScreen();
        Controller.NeedRetryPrintNonFiscalReceipt = false;
        Controller.Function = Controller.OrderNew.PrintNonFiscalReceipt();
        Controller.ComponentState = ControllerStates.CallModelAfterViewUpdate;
      }
      else if (this.Controller.WindowState == WindowState.EmployeeLimitsYesNo)
      {
        Controller.ShowPreviousScreen();
        Controller.PayEmployeeFoodTender();
      }
      else if (Controller.WindowState == WindowState.NonFiscalPaymentConfirmation)
      {
        Controller.PayNonFiscalPaymentOrder();
      }
      else if (Controller.WindowState == WindowState.StornoConfirm)
      {
        // The confirmed refund goes on to the choice of write-off, which sends the refund of the
        // selected order; "Отмена" there goes back to the order list.
        Controller.ChangeScreen(string.Empty, WindowState.StornoWriteoffModeSelection, false);
      }
      else if (Controller.WindowState == WindowState.KitchenTurnOffConfirmation)
      {
        // Goes on only if the pending Function starts with "SwitchKitchen"; otherwise only an
        // error is logged.
        if (!string.IsNullOrWhiteSpace(Controller.Function) && Controller.Function.StartsWith("SwitchKitchen"))
        {
          Controller.ChangeToPreloaderBeforeCallModel(false);
        }
        else
        {
          Controller.Log.Error("Function was rewrite!");
        }
      }
    }
  }
}
