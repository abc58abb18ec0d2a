/*
 * Runs the raw user action as the model function, going through ChangeToPreloaderBeforeCallModel
 * instead of setting CallModel directly.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    using System;

    public class ButtonReportMarkup : ButtonBase
    {
        public ButtonReportMarkup(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            this.Controller.Function = this.Controller.ControllerUserAction;
            this.Controller.ChangeToPreloaderBeforeCallModel();
        }
    }
}
