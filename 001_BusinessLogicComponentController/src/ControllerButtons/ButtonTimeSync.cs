/*
 * Raises the TimeRecorder flag and asks for confirmation; on Yes, ButtonYes clears the flag and
 * sends the TimeRecorder command to the model.
 */
using Brarovo.Front.Api.TordeNo.Common;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
  public class ButtonTimeSync : ButtonBase
  {
    public ButtonTimeSync(BusinessLogicControllerComponent controller) : base(controller)
    {
    }

    public override void Action()
    {
      Controller.TimeRecorder = true;
      Controller.ShowConfirmMessage(InternalMessage.ConfirmTimeSync);
    }
  }
}
