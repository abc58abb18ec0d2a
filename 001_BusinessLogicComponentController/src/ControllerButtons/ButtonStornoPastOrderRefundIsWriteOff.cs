/*
 * Sends the raw user action on to the model as the function, shows the PaymentWait screen in the
 * Error window state, then calls the model after the view updates.
 */
using System;
using Entities.Enums;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
  public class ButtonStornoPastOrderRefundIsWriteOff : ButtonBase
  {
    public ButtonStornoPastOrderRefundIsWriteOff(BusinessLogicControllerComponent controller) : base(controller)
    {
    }

    public override void Action()
    {
      Controller.Function = Controller.ControllerUserAction;
      Controller.ChangeScreen(Controller.PaymentWait, WindowState.Error);
      Controller.ComponentState = ControllerStates.CallModelAfterViewUpdate;
    }
  }
}
