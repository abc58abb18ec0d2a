/*
 * Starts an employee-food order. It sets the employee-food working mode, flags the order, rebuilds
 * its receipt lines, and returns to the main window when the register is in product selection. It
 * needs no order in progress and is refused in delivery mode.
 */
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using InternalMessage = Brarovo.Front.Api.TordeNo.Common.InternalMessage;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    //Заказ с оформлением на сотрудника
    public class ButtonEatForEmployee : ButtonBase
    {
        //---------------------------------------------------------------------------
        public ButtonEatForEmployee(BusinessLogicControllerComponent controller) : base(controller) { }
        //---------------------------------------------------------------------------
        public override void Action()
        {
            // Only New or Finished orders may be switched. In delivery mode, or with an order in
            // progress, the same complete-first error is shown.
            if (Controller.OrderNew.State == OrderState.New || Controller.OrderNew.State == OrderState.Finished)
            {
                if (!Controller.IsDeliveryMode)
                {
                    Controller.CashWorkingMode = CashWorkingModes.EmployeeFood;
                    if (Controller.OrderNew.State == OrderState.Finished)
                    {
                        // A finished order is replaced by a fresh one so the employee flag is not
                        // set on the completed order.
                        Controller.OrderNew = new OrderNew(Controller);
                    }
                    Controller.OrderNew.IsEmployeeFood = true;
                    Controller.OrderNew.UpdateReceiptLines(Controller.OrderNew.State == OrderState.Sales, false, null, ref Controller.OrderNew.ComboSelected, ref Controller.OrderNew.Selected);//обновляем строки чека
                    Controller.AdditionalScreen = string.Empty;
                    // The window-state check below runs after ResetScreens.
                    Controller.ResetScreens();
                    // The main window is opened only from product selection. Otherwise the failed
                    // switch is only logged.
                    if (Controller.WindowState == WindowState.Products)
                    {
                        Controller.ChangeScreen(Id.WINDOW_ORDERNE_MAIN_WINDOW_ID.ToString(), WindowState.Products, false);
                    }
                    else
                    {
                        Controller.Log.Info("Переключение на экран еды сотрудника невозможно, так как экран не в режиме продажи, а в режиме: {@WindowState}", Controller.WindowState);
                    }
                    // Clearing the stored tab number means ButtonEmployeeTabNumber treats the next
                    // entered number as new and calls the model for it.
                    Controller.EmployeeTabNumberData = null;
                }
                else
                {
                    Controller.ShowError(InternalMessage.ActiveOrderExistsCompleteFirst, true);
                }
            }
            else
            {
                Controller.ShowError(InternalMessage.ActiveOrderExistsCompleteFirst, true);
            }
        }
        //---------------------------------------------------------------------------
    }
}
