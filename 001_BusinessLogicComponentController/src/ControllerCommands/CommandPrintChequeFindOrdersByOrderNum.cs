/*
 * Handles the search for orders by the number typed for cheque printing. The reply value is either
 * the text false, meaning no match, or the found orders, which are kept in PrintChequeOrders for
 * the order selection screen.
 */
using Entities.Enums;
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using System;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
    public class CommandPrintChequeFindOrdersByOrderNum : CommandBase
    {
        public CommandPrintChequeFindOrdersByOrderNum(BusinessLogicControllerComponent controller): base(controller) { }

        public override void CallResult(CommandResult commandResult)
        {
            // This first step back always runs. The not-found and failure branches step back once
            // more before showing their error.
            Controller.ShowPreviousScreen(false);
            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                if (bool.TryParse(commandResult.Value, out bool isExist) && !isExist)
                {
                    Controller.ShowPreviousScreen(false);
                    Controller.ShowError(String.Format(InternalMessage.OrderNotFound, Controller.PrintChequeOrderNum));
                    // Clearing the number lets the cashier enter a new one.
                    Controller.PrintChequeOrderNum = String.Empty;
                }
                else
                {
                    Controller.PrintChequeOrders = commandResult.Value;
                    // An empty value also counts as not found and is handled the same way as
                    // false.
                    if (Controller.PrintChequeOrders.Length > 0)
                        Controller.ChangeScreen(string.Empty, WindowState.PrintChequeOrderSelection);
                    else
                    {
                        Controller.ShowPreviousScreen(false);
                        Controller.ShowError(String.Format(InternalMessage.OrderNotFound, Controller.PrintChequeOrderNum));
                        Controller.PrintChequeOrderNum = String.Empty;
                    }
                }
            }
            else
            {
                Controller.ShowPreviousScreen(false);
                Controller.ShowError(InternalMessage.InvalidOrderNumber);
            }
        }
    }
}
