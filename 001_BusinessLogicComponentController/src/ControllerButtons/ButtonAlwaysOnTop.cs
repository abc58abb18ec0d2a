/*
 * Sets whether the window stays on top from the action text, goes back to refresh the button
 * states, and reports success.
 */
using System;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonAlwaysOnTop : ButtonBase
    {
        public ButtonAlwaysOnTop(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            // Only the exact text "AlwaysOnTopOn" turns it on; any other action text turns it off.
            this.Controller.IsPosTopmost = this.Controller.ControllerUserAction == "AlwaysOnTopOn";

            // Возвращаемся назад, чтоб обновить состояние кнопок.
            this.Controller.ShowPreviousScreen(false);
            this.Controller.ShowError(Brarovo.Front.Api.TordeNo.Common.InternalMessage.OperationCompletedSuccessfully, true);
        }
    }
}
