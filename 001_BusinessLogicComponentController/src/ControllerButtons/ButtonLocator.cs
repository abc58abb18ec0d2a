/*
 * Opens the LocatorNum window state with an empty screen id. No command or order state is set
 * here.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonLocator : ButtonBase
    {
        //---------------------------------------------------------------------------
        public ButtonLocator(BusinessLogicControllerComponent controller) : base(controller) { }
        //---------------------------------------------------------------------------
        public override void Action()
        {
            Controller.ChangeScreen(string.Empty, Entities.Enums.WindowState.LocatorNum);
        }
        //---------------------------------------------------------------------------
    }
}
