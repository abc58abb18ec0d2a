/*
 * Builds the model command that refunds the current order's products from the order Guid, the
 * second action token and the stored write-off flag. It then shows a wait screen with the amount
 * still due and calls the model after the view updates.
 */
using System;
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
  public class ButtonStornoProductSetPayment : ButtonBase
  {
    public ButtonStornoProductSetPayment(BusinessLogicControllerComponent controller) : base(controller)
    {
    }

    public override void Action()
    {
      bool birthdayResponsible = Boolean.Parse(Controller.ControllerUserAction.Split(' ')[1]);
      Controller.Function = String.Format(
          "StornoCurrentOrderProducts {0} {1} {2}",
          Controller.OrderNew.InternalOrder.Guid,
          birthdayResponsible,
          Controller.StornoProductIsWriteoff);
      // Amounts are in hundredths: ReceiptTotal 12500 minus CashPaid 2500 gives 10000, which is
      // shown as a price of 100.
      int sum = Controller.OrderNew.ReceiptTotal - Controller.OrderNew.CashPaid;
      Controller.ChangeScreen("WriteOffWait " + (sum / 100.0m).ToPriceText(false) + " Ожидание возмещения", WindowState.Error);
      Controller.ComponentState = ControllerStates.CallModelAfterViewUpdate;
    }
  }
}
