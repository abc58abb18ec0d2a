/*
 * Switches the stop list to show only stopped products, filtered by the text after the action
 * name, then requests a view refresh.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    using Entities.Enums;

    public class ButtonOnlyStop : ButtonBase
    {
        public ButtonOnlyStop(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            // Only the second space-separated token is used as the filter text, and an action
            // without a space throws here.
            var actionParts = this.Controller.ControllerUserAction.Split(' ');
            this.Controller.StopListService.SetStopListFilter(StopListFilterTypes.Stop, actionParts[1]);
            this.Controller.ComponentState = ControllerStates.UpdateView;
        }
    }
}
