/*
 * Puts the maximal receipt sum prompt into the manager authorization text, then opens the
 * maximal-sum selection window state with an empty screen name.
 */
using System;
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
  public class ButtonStornoSelectOrderMaxSum : ButtonBase
  {
    public ButtonStornoSelectOrderMaxSum(BusinessLogicControllerComponent controller) : base(controller)
    {
    }

    public override void Action()
    {
      Controller.SetManagerAuthText(InternalMessage.EnterMaximalChequeSum);
      Controller.ChangeScreen(String.Empty, WindowState.StornoSelectOrderMaxSum);
    }
  }
}
