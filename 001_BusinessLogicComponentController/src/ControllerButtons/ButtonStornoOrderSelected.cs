using System;
using Entities.Enums;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
  /// <summary>
  /// Opens the refund confirmation screen for the selected order with an empty screen name.
  /// </summary>
  public class ButtonStornoOrderSelected : ButtonBase
  {
    public ButtonStornoOrderSelected(BusinessLogicControllerComponent controller) : base(controller)
    {
    }

    public override void Action()
    {
      Controller.ChangeScreen(String.Empty, WindowState.StornoConfirm);
    }
  }
}
