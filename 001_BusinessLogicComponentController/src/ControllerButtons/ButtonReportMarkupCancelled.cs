/*
 * Clears Function, sets the window state to Function and requests only a view update, so no model
 * command is queued.
 */
using System;
using Entities.Enums;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonReportMarkupCancelled : ButtonBase
    {
        public ButtonReportMarkupCancelled(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            this.Controller.Function = string.Empty;
            this.Controller.WindowState = WindowState.Function;
            this.Controller.ComponentState = ControllerStates.UpdateView;
        }
    }
}
