/*
 * Stores whether the product refund is a write-off, parsed from the second space-separated token
 * of the action, then redraws the current screen in the write-off selection state.
 */
using System;
using Entities.Enums;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
  public class ButtonStornoProductSetWriteoff : ButtonBase
  {
    public ButtonStornoProductSetWriteoff(BusinessLogicControllerComponent controller) : base(controller)
    {
    }

    public override void Action()
    {
      Controller.StornoProductIsWriteoff = Boolean.Parse(Controller.ControllerUserAction.Split(' ')[1]);
      Controller.ChangeScreen(Controller.Screen, WindowState.StornoProductSelectWriteoff);
      Controller.ComponentState = ControllerStates.UpdateView;
    }
  }
}
