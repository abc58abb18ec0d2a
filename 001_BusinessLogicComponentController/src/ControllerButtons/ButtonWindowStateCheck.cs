/*
 * Routes the user action to the window that owns the current state: manager approval goes to the
 * auth window, cashier number entry to its window; other states are ignored.
 */
using System;
using Entities.Enums;


namespace BusinessLogicComponent.Controller.ControllerButtons
{
  public class ButtonWindowStateCheck : ButtonBase
  {
    public ButtonWindowStateCheck(BusinessLogicControllerComponent controller) : base(controller)
    {
    }

    public override void Action()
    {
      if (Controller.WindowState == WindowState.ManagerApprove)
      {
        Controller.WindowAuth.ProcessPosUserAction();
      }
      else if (Controller.WindowState == WindowState.GetCashierNumber)
      {
        Controller.WindowCashierNumber.ProcessPosUserAction();
      }
    }
  }
}
