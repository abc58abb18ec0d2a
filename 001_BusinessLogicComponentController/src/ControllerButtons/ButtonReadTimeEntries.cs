/*
 * Sets TimeRecorderCountAttendances and then asks the user to confirm reading time entries. The
 * flag is set before the confirmation appears, whatever the answer is.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    using Brarovo.Front.Api.TordeNo.Common;

    public class ButtonReadTimeEntries : ButtonBase
    {
        public ButtonReadTimeEntries(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            this.Controller.TimeRecorderCountAttendances = true;
            this.Controller.ShowConfirmMessage(InternalMessage.ConfirmReadTimeEntries);
        }
    }
}
