/*
 * Handles cashier registration. It clears the confirmation text and badge id and steps back a
 * screen. On success it records the returned cashier name as logged in, stores the serialized
 * terminal data, and, if sales are allowed, asks the model for the last order after the view
 * updates.
 */
using Entities.DirtyModels;
using Entities.Enums;
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using System;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
    public class CommandRegisterCashier : CommandBase
    {
        public CommandRegisterCashier(BusinessLogicControllerComponent controller): base(controller) { }

        public override void CallResult(CommandResult commandResult)
        {
            Controller.ConfirmMsg = String.Empty;
            Controller.CashierBadgeId = String.Empty;
            Controller.ShowPreviousScreen(false);
            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                // A null value becomes an empty name, so a logged-in cashier always has a non-null
                // name string.
                Controller.CashTerminalData.CashierName = commandResult.Value ?? String.Empty;
                Controller.CashTerminalData.IsCashierLogged = true;
                Controller.SerializedTerminalData = XmlSerializerHelper.Serialize(Controller.CashTerminalData);
                // Two more steps back follow the first one above, and only the last of them passes
                // true.
                Controller.ShowPreviousScreen(false);
                Controller.ShowPreviousScreen(true);
                if (Controller.IsSalesAllowed())
                {
                    Controller.Function = "GetLastOrder ";
                    Controller.ComponentState = ControllerStates.CallModelAfterViewUpdate;
                }
            }
            else
            {
                Controller.ShowError(commandResult.ErrorMessage, false);
            }
        }
    }
}
