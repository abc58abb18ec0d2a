/*
 * Handles the result of refunding a past order as a write-off. It unwinds the screens back to
 * products, then reports success or failure with the storno order number.
 */
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
    public class CommandStornoPastOrderRefundIsWriteOff : CommandBase
    {
        public CommandStornoPastOrderRefundIsWriteOff(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void CallResult(InterComponentContracts.Dto.CommandResult commandResult)
        {
            // Pops screens until the products screen is current or the screen stack is empty, so
            // the loop cannot run past an empty stack.
            while (Controller.WindowState != WindowState.Products && Controller.ScreenNames.Count > 0)
            {
                Controller.ShowPreviousScreen(false);
            }

            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                // On success, one more screen is popped after the loop before the message is
                // shown.
                Controller.ShowPreviousScreen(false);
                Controller.ShowError(
                    string.Format(InternalMessage.OrderRefundedSuccessfully, Controller.StornoOrderNum), true);
            }
            else
            {
                // Server error text is shown only when flagged for the UI; otherwise a generic
                // refund-failed message with the order number is shown.
                if (commandResult.IsMessageNeedToShowInUi)
                {
                    Controller.ShowError(commandResult.ErrorMessage, true);
                }
                else
                {
                    Controller.ShowError(
                        string.Format(InternalMessage.OrderRefundFailed, Controller.StornoOrderNum), true);
                }
            }
        }
    }
}
