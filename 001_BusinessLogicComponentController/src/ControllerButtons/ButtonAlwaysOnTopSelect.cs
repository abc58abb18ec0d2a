/*
 * Keeps the current screen name and switches the window to the always-on-top selection state.
 */
using System;

using Entities.Enums;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonAlwaysOnTopSelect : ButtonBase
    {
        public ButtonAlwaysOnTopSelect(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            this.Controller.ChangeScreen(this.Controller.Screen, WindowState.SelectAlwaysOnTop, true);
        }
    }
}
