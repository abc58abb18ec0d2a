/*
 * Handles the make-combo command result. An error ends the combo process, shows an error and
 * removes an empty order; success makes the controller wait for the order update.
 */
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
    public class CommandMakeCombo : CommandBase
    {
        public CommandMakeCombo(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void CallResult(InterComponentContracts.Dto.CommandResult commandResult)
        {
            if (commandResult.CommandResultType == CommandResultTypes.Error)
            {
                // Clears the in-process flag and the step so a later attempt starts from step 0.
                Controller.OrderNew.IsMakeComboOnProcess = false;
                Controller.OrderNew.MakeComboStep = 0;
                // Only the stop-list message is passed through to the user; any other error text
                // is replaced by the generic combo-not-sold message.
                if (commandResult.ErrorMessage == InternalMessage.ProductInStopListSaleImpossible)
                {
                    Controller.ErrorMsg = commandResult.ErrorMessage;
                }
                else
                {
                    Controller.ErrorMsg = InternalMessage.ComboNotSold;
                }

                Controller.ShowError(Controller.ErrorMsg, true);
                Controller.DeleteOrderIfEmpty();
            }
            else if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                Controller.ComponentState = ControllerStates.WaitForOrderUpdate;
            }
        }
    }
}
