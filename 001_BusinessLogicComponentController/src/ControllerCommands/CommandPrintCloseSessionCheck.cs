/*
 * Reports the outcome of printing the session close check through ShowError with false: Ok shows a
 * sent message and Error shows a print failure, while any other result type, such as Warning,
 * shows nothing.
 */
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
    public class CommandPrintCloseSessionCheck : CommandBase
    {
        public CommandPrintCloseSessionCheck(BusinessLogicControllerComponent controller) : base(controller) { }

        public override void CallResult(CommandResult commandResult)
        {
            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                Controller.ShowError(InternalMessage.PrintSentSuccessfully, false);
            }
            else if (commandResult.CommandResultType == CommandResultTypes.Error)
            {
                Controller.ShowError(InternalMessage.ReconciliationCheckPrintFailed, false);
            }
        }
    }
}
