/*
 * Handles the attendance-count command result the same way: back to the previous screen, then a
 * success message or the returned error text.
 */
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
    public class CommandTimeRecorderCountAttendances : CommandBase
    {
        public CommandTimeRecorderCountAttendances(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void CallResult(InterComponentContracts.Dto.CommandResult commandResult)
        {
            // Screen restore comes first, whatever the result type.
            Controller.ShowPreviousScreen(false);
            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                Controller.ShowError(InternalMessage.OperationCompletedSuccessfully, true);
            }
            else
            {
                // Any non-Ok result type shows the command's own error text.
                Controller.ShowError(commandResult.ErrorMessage, true);
            }
        }
    }
}
