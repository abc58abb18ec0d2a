/*
 * Switches to the product-refund cancel window state with an empty screen name; no component state
 * is set and no model is called.
 */
using System;
using Entities.Enums;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
  public class ButtonStornoProductsCancel : ButtonBase
  {
    public ButtonStornoProductsCancel(BusinessLogicControllerComponent controller) : base(controller)
    {
    }

    public override void Action()
    {
      Controller.ChangeScreen(String.Empty, WindowState.StornoProductsCancel);
    }
  }
}
