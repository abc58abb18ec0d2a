/*
 * Passes the delivery total button straight to the controller's delivery total processing, with no
 * state change here.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
  public class ButtonTotalDelivery : ButtonBase
  {
    public ButtonTotalDelivery(BusinessLogicControllerComponent controller) : base(controller)
    {
    }

    public override void Action()
    {
      Controller.ProcessDeliveryTotalButton();
    }
  }
}
