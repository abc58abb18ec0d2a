/*
 * Only sets the component state to UpdateView, which asks for a redraw without calling the model.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
  public class ButtonUpdateScreen : ButtonBase
  {
    public ButtonUpdateScreen(BusinessLogicControllerComponent controller) : base(controller)
    {
    }

    public override void Action()
    {
      Controller.ComponentState = ControllerStates.UpdateView;
    }
  }
}
