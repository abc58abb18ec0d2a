/*
 * Switches to the write-off cancel window state with an empty screen name and does not call the
 * model.
 */
using Entities.Enums;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
  public class ButtonWriteOffCancel : ButtonBase
  {
    public ButtonWriteOffCancel(BusinessLogicControllerComponent controller) : base(controller)
    {
    }

    public override void Action()
    {
      Controller.ChangeScreen(string.Empty, WindowState.WriteOffCancel);
    }
  }
}
