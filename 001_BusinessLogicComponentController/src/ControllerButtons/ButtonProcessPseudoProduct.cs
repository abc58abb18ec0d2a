/*
 * Delegates to the controller's ProcessPseudoProduct with the whole user action string; this class
 * neither parses the action nor changes state itself.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonProcessPseudoProduct : ButtonBase
    {
        public ButtonProcessPseudoProduct(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            this.Controller.ProcessPseudoProduct(this.Controller.ControllerUserAction);
        }
    }
}
