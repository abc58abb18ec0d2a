/*
 * Saves a report to a file from an action with '|'-separated fields. On success it returns to the
 * Function window and refreshes the view; otherwise it reports that the file path was not found.
 */
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonSaveToFile : ButtonBase
    {
        public ButtonSaveToFile(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void Action()
        {
            // Cleared first, so no model command is left pending in either outcome.
            this.Controller.Function = string.Empty;
            // 'SaveToFile|a|b' passes 'a' and 'b' to SaveToFile; an action with fewer than three
            // fields throws.
            var actionParts = this.Controller.ControllerUserAction.Split('|');
            if (this.Controller.Reports.SaveToFile(actionParts[1], actionParts[2]))
            {
                this.Controller.WindowState = WindowState.Function;
                this.Controller.ComponentState = ControllerStates.UpdateView;
            }
            else
            {
                this.Controller.ShowError(InternalMessage.ReportFilePathNotFound);
            }
        }
    }
}
