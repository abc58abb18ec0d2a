/*
 * Puts the minimal receipt sum prompt into the manager authorization text, then opens the
 * minimal-sum selection window state with an empty screen name.
 */
using System;
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
  public class ButtonStornoSelectOrderMinSum : ButtonBase
  {
    public ButtonStornoSelectOrderMinSum(BusinessLogicControllerComponent controller) : base(controller)
    {
    }

    public override void Action()
    {
      Controller.SetManagerAuthText(InternalMessage.EnterMinimalChequeSum);
      Controller.ChangeScreen(String.Empty, WindowState.StornoSelectOrderMinSum);
    }
  }
}
