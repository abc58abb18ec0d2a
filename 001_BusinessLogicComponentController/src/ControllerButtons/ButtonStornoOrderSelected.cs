using System;
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
  /// <summary>
  /// Opens the refund confirmation screen for the selected order with an empty screen name; the
  /// view has handed on the selected order's number.
  /// </summary>
  public class ButtonStornoOrderSelected : ButtonBase
  {
    public ButtonStornoOrderSelected(BusinessLogicControllerComponent controller) : base(controller)
    {
    }

    public override void Action()
    {
      Controller.ConfirmMsg = string.Format(InternalMessage.ConfirmOrderRefund, Controller.StornoOrderNum);
      Controller.ChangeScreen(String.Empty, WindowState.StornoConfirm);
    }
  }
}
