/*
 * Cancels locator entry by clearing Function, so no pending command is left, then goes back to the
 * previous screen and refreshes the view.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonLocatorNumCancelled : ButtonBase
    {
        //---------------------------------------------------------------------------
        public ButtonLocatorNumCancelled(BusinessLogicControllerComponent controller) : base(controller) { }
        //---------------------------------------------------------------------------
        public override void Action()
        {
            Controller.Function = string.Empty;
            Controller.ShowPreviousScreen(false);
            Controller.ComponentState = ControllerStates.UpdateView;
        }
        //---------------------------------------------------------------------------
    }
}
