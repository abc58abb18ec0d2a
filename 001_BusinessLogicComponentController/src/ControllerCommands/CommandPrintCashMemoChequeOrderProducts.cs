/*
 * Reacts to printing a cash memo cheque for order products. It first unwinds the screen stack back
 * to the Products window, then reports success or failure using the order number in
 * PrintChequeOrderNum.
 */
using Entities.Enums;
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using System;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
    public class CommandPrintCashMemoChequeOrderProducts : CommandBase
    {
        public CommandPrintCashMemoChequeOrderProducts(BusinessLogicControllerComponent controller): base(controller) { }

        public override void CallResult(CommandResult commandResult)
        {
            // The loop also stops when ScreenNames is empty, so it ends even if Products is not on
            // the stack.
            while (Controller.WindowState != WindowState.Products && Controller.ScreenNames.Count > 0)
            {
                Controller.ShowPreviousScreen(false);
            }
            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                // Only a value that parses as true shows the success message; an Ok reply whose
                // value is false or cannot be parsed shows nothing.
                if (bool.TryParse(commandResult.Value.ToLower(), out bool printResult) && printResult)
                {
                    if (Controller.WindowState != WindowState.Products && Controller.ScreenNames.Count > 0)
                        Controller.ShowPreviousScreen(false);
                    Controller.ShowError(String.Format(InternalMessage.OrderPrintedSuccessfully, Controller.PrintChequeOrderNum));
                }
            }
            else
            {
                Controller.ShowError(String.Format(InternalMessage.OrderPrintFailed, Controller.PrintChequeOrderNum));
            }
        }
    }
}
