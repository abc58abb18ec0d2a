/*
 * Handles removal of a product from the stop list. Success redraws the view, reopening the stop
 * list management function screen when that was the current user action; failure shows a
 * permission error or a generic error.
 */
using Entities.Enums;
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
    public class CommandRemoveProductFromStopList : CommandBase
    {
        public CommandRemoveProductFromStopList(BusinessLogicControllerComponent controller): base(controller) {}
        
        public override void CallResult(CommandResult commandResult)
        {
            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                if (Controller.ControllerUserAction == "УпрСтопЛистПрод")
                {
                    Controller.ChangeScreen("УпрСтопЛистПрод", WindowState.Function);
                }
                Controller.ComponentState = ControllerStates.UpdateView;
            }
            else
            {
                // An error message containing PermissionDenied maps to the no-permission text.
                // Every other failure, whatever its message, becomes UnknownError, and the chosen
                // text is kept in ErrorMsg.
                if (commandResult.ErrorMessage.Contains("PermissionDenied"))
                    Controller.ErrorMsg = InternalMessage.NoStopListEditPermissions;
                else 
                    Controller.ErrorMsg = InternalMessage.UnknownError;  
                Controller.ShowError(Controller.ErrorMsg);
            }
        }
    }
}
