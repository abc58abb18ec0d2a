/*
 * Queues the fixed PrintCloseSessionCheck command, which ends with a space and a newline, and
 * shows the preloader before the model call.
 */
using System;
using Entities.Enums;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonSessionCheck : ButtonBase
    {
        public ButtonSessionCheck(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            this.Controller.Function = "PrintCloseSessionCheck \n";
            this.Controller.ChangeToPreloaderBeforeCallModel();
        }
    }
}
