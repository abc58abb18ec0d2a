/*
 * Unwinds the screen stack until the МенюМенедж screen in the Function window state is reached or
 * no saved screens remain.
 */
using Entities.Enums;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonStornoClose : ButtonBase
    {
        public ButtonStornoClose(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            // The count check ends the loop once the stack is empty, for example when that menu
            // was never on it.
            while ((this.Controller.Screen != "МенюМенедж" || this.Controller.WindowState != WindowState.Function)
                && this.Controller.ScreenNames.Count > 0)
            {
                this.Controller.ShowPreviousScreen();
            }
        }
    }

}
