/*
 * Calls ProcessSelectAllProducts on the stop list service and requests a view refresh; the action
 * text is not read.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonSelectAll : ButtonBase
    {
        public ButtonSelectAll(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            this.Controller.StopListService.ProcessSelectAllProducts();
            this.Controller.ComponentState = ControllerStates.UpdateView;
        }
    }
}
