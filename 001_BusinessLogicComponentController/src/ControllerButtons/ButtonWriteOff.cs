/*
 * Turns off multi-order mode and asks the model for the write-off payment types by setting
 * Function and then CallModel.
 */
using Entities.Enums;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
  public class ButtonWriteOff : ButtonBase
  {
    public ButtonWriteOff(BusinessLogicControllerComponent controller) : base(controller)
    {
    }

    public override void Action()
    {
      Controller.MultiOrder = false;
      Controller.Function = "WriteOffGetPaymentTypes \n";
      Controller.ComponentState = ControllerStates.CallModel;
    }
  }
}
