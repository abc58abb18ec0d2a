/*
 * Clears the selected refund order number, then opens the date selection window state with an
 * empty screen name.
 */
using Entities.Enums;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
  public class ButtonStornoSelectDate : ButtonBase
  {
    public ButtonStornoSelectDate(BusinessLogicControllerComponent controller) : base(controller)
    {
    }

    public override void Action()
    {
      Controller.StornoOrderNum = string.Empty;
      Controller.ChangeScreen(string.Empty, WindowState.StornoSelectDate);
    }
  }
}
