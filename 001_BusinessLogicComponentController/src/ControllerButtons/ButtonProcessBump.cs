/*
 * Delegates to the controller's ProcessBump with the whole user action string; this class does no
 * parsing or state change of its own.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonProcessBump : ButtonBase
    {
        public ButtonProcessBump(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            this.Controller.ProcessBump(this.Controller.ControllerUserAction);
        }
    }
}
