/*
 * Starts a write-off sale. It stores the chosen payment type, clears the screen stacks and shows
 * the write-off screen; only a New order then switches to write-off mode and calls the model.
 */
using Entities.Enums;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
  public class ButtonWriteOffProducts : ButtonBase
  {
    public ButtonWriteOffProducts(BusinessLogicControllerComponent controller) : base(controller)
    {
    }

    public override void Action()
    {
      // The action must begin with the "WriteOffProducts " prefix, and the rest of the string is
      // stored as the type.
      Controller.WriteOffPaymentTypeSelected = Controller.ControllerUserAction.Substring("WriteOffProducts ".Length);
      Controller.AdditionalScreen = string.Empty;
      Controller.ScreenNames.Clear();
      Controller.ScreenStates.Clear();
      Controller.ScreenErrors.Clear();
      Controller.ShowWriteOffScreen();
      // A Finished order is replaced by a fresh one, so the New check below passes.
      if (Controller.OrderNew.State == OrderState.Finished)
      {
        Controller.OrderNew = new OrderNew(Controller);
      }

      if (Controller.OrderNew.State == OrderState.New)
      {
        Controller.OrderNew.IsEmployeeFood = false;
        Controller.CashWorkingMode = Brarovo.Front.Api.TordeNo.Common.Enums.CashWorkingModes.WriteOff;
        Controller.Function = Controller.SetSalesStateNewAndGetFunc(false, false, true, false);
        Controller.GoSubTotalIfNoErrors = string.Empty;
        Controller.ComponentState = ControllerStates.CallModel;
      }
    }
  }
}
