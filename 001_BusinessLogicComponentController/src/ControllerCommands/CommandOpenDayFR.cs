/*
 * Steps back a screen and clears the confirmation text and cashier badge, then reports the outcome
 * of opening the fiscal day through ShowError with its second argument false: a success message,
 * or the model's error.
 */
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using System;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
    public class CommandOpenDayFR : CommandBase
    {
        public CommandOpenDayFR(BusinessLogicControllerComponent controller): base(controller) {}

        public override void CallResult(CommandResult commandResult)
        {
            Controller.ShowPreviousScreen(false);
            Controller.ConfirmMsg = String.Empty;
            Controller.CashierBadgeId = String.Empty;
            if (commandResult.CommandResultType == CommandResultTypes.Ok) 
                Controller.ShowError(InternalMessage.OperationCompletedSuccessfully, false);
            else
                Controller.ShowError(commandResult.ErrorMessage, false);
        }
    }
}
