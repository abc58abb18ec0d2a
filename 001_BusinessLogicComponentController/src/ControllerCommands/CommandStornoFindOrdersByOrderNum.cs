/*
 * Handles the result of finding orders by number for storno. It first returns to the previous
 * screen. It then either opens order selection with the found orders or shows a not-found error
 * (clearing the number) or an invalid-number error when the command failed.
 */
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
    public class CommandStornoFindOrdersByOrderNum : CommandBase
    {
        public CommandStornoFindOrdersByOrderNum(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void CallResult(InterComponentContracts.Dto.CommandResult commandResult)
        {
            Controller.ShowPreviousScreen(false);
            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                bool result;
                // A value that parses as false means no order matched. The entered number is
                // cleared so the next search starts fresh.
                if (bool.TryParse(commandResult.Value, out result) && !result)
                {
                    Controller.ShowError(
                        string.Format(InternalMessage.OrderNotFound, Controller.StornoOrderNum),
                        true);
                    Controller.StornoOrderNum = string.Empty;
                    return;
                }

                // Any other value is stored as the found orders.
                Controller.StornoOrders = commandResult.Value;

                // A non-empty value opens the selection screen; an empty one falls through to the
                // same not-found error.
                if (Controller.StornoOrders.Length > 0)
                {
                    Controller.ChangeScreen(string.Empty, WindowState.StornoOrderSelection, true);
                    return;
                }

                Controller.ShowError(
                    string.Format(InternalMessage.OrderNotFound, Controller.StornoOrderNum),
                    true);
                Controller.StornoOrderNum = string.Empty;
            }
            else
            {
                Controller.ShowError(InternalMessage.InvalidOrderNumber, true);
            }
        }
    }
}
