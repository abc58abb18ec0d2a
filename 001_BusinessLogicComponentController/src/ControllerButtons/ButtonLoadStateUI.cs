/*
 * Switches to the LoadStateUI window state with an empty screen id. Nothing else is set, so no
 * command is stored and the current order stays as it was.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonLoadStateUI : ButtonBase
    {
        //---------------------------------------------------------------------------
        public ButtonLoadStateUI(BusinessLogicControllerComponent controller) : base(controller) { }
        //---------------------------------------------------------------------------
        public override void Action()
        {
            Controller.ChangeScreen(string.Empty, Entities.Enums.WindowState.LoadStateUI);
        }
        //---------------------------------------------------------------------------
    }
}
