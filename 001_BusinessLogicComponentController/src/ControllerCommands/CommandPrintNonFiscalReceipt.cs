/*
 * Records whether the non-fiscal receipt printed. Ok clears NeedRetryPrintNonFiscalReceipt, and
 * any other result type sets it and asks the cashier to confirm a retry. The view is then redrawn
 * either way.
 */
using Entities.Enums;
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
    public class CommandPrintNonFiscalReceipt : CommandBase
    {
        public CommandPrintNonFiscalReceipt(BusinessLogicControllerComponent controller) : base(controller) { }

        public override void CallResult(CommandResult commandResult)
        {
            switch (commandResult.CommandResultType)
            {
                case CommandResultTypes.Ok:
                {
                    Controller.NeedRetryPrintNonFiscalReceipt = false;
                    break;
                }
                default:
                {
                    Controller.NeedRetryPrintNonFiscalReceipt = true;
                    Controller.ShowConfirmMessage(InternalMessage.NonFiscalReceiptPrintFailedRetry, true);
                    break;
                }
            }

            // Set after the switch, so the view is redrawn whatever the result.
            Controller.ComponentState = ControllerStates.UpdateView;
        }
    }
}
