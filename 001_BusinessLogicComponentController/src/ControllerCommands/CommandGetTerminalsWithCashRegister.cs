/*
 * Stores the points of sale returned by the model on the controller and picks the next screen from
 * the current window state; a failed reply shows the model's error message.
 */
using Entities.Enums;
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
    public class CommandGetTerminalsWithCashRegister : CommandBase
    {
        public CommandGetTerminalsWithCashRegister(BusinessLogicControllerComponent controller) : base(controller) { }

        public override void CallResult(CommandResult commandResult)
        {
            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                Controller.PointsOfSale = commandResult.Value;
                // When the request came from the cheque date selection screen, the Error window is
                // shown instead of the point-of-sale selection used for storno.
                if (Controller.WindowState == WindowState.PrintChequeSelectDate)
                {
                    Controller.ChangeScreen(string.Empty, WindowState.Error);
                }
                else
                {
                    Controller.ChangeScreen(string.Empty, WindowState.StornoSelectPointOfSale);
                }
            }
            else
            {
                Controller.ShowError(commandResult.ErrorMessage);
            }
        }
    }
}
