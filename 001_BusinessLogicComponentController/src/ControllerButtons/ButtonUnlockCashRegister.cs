/*
 * Resets the controller's screens and then sets UpdateView, so the view redraws from the reset
 * state.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
  public class ButtonUnlockCashRegister : ButtonBase
  {
    public ButtonUnlockCashRegister(BusinessLogicControllerComponent controller) : base(controller)
    {
    }

    public override void Action()
    {
      Controller.ResetScreens();
      Controller.ComponentState = ControllerStates.UpdateView;
    }
  }
}
