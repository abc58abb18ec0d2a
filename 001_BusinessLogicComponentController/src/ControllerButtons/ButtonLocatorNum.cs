/*
 * Applies a locator number, which requires sales to be allowed. With no order in progress, a
 * command that starts a new sales order is produced; otherwise the number is added to the current
 * order.
 */
using System;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonLocatorNum : ButtonBase
    {
        //---------------------------------------------------------------------------
        public ButtonLocatorNum(BusinessLogicControllerComponent controller) : base(controller) { }
        //---------------------------------------------------------------------------
        public override void Action()
        {
            if (Controller.IsSalesAllowed())
            {
                if (Controller.OrderNew.State == Entities.Enums.OrderState.New || Controller.OrderNew.State == Entities.Enums.OrderState.Finished)
                {
                    // With a New or Finished order, Controller.LocatorNum is not read here.
                    Controller.Function = Controller.SetSalesStateNewAndGetFunc();
                }
                else
                {
                    // LocatorNum is read from the controller, not from the user action.
                    Controller.OrderNew.AddLocator(Controller.LocatorNum, out Controller.Function);
                }
            }
            else
            {
                // The error text comes from the controller.
                Controller.ShowError(Controller.GetSalesErrorMessage(), true);
            }
        }
        //---------------------------------------------------------------------------
    }

}
