/*
 * Cancels keyboard input by going back to the previous screen and then explicitly asking for a
 * view refresh. No command is stored and nothing on the order changes.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonKeyCancel : ButtonBase
    {
        //---------------------------------------------------------------------------
        public ButtonKeyCancel(BusinessLogicControllerComponent controller) : base(controller) { }
        //---------------------------------------------------------------------------
        public override void Action()
        {
            Controller.ShowPreviousScreen(false);
            Controller.ComponentState = ControllerStates.UpdateView;
        }
        //---------------------------------------------------------------------------
    }
}
