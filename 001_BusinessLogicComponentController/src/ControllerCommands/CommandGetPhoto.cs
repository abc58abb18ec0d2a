/*
 * Handles the reply to one GetPhoto request for the drive-thru screen and keeps the photos list
 * aligned by position with the orders list. Each reply appends one entry, either the photo or an
 * empty string on failure, and advances getPhotoIndex. It then appends any photos that
 * IsPhotoExist already holds, without making a request. Next it asks the model for the first order
 * that still lacks a photo, while the circuit breaker allows it; otherwise it redraws the view.
 */
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using System;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
    public class CommandGetPhoto : CommandBase
    {
        public CommandGetPhoto(BusinessLogicControllerComponent controller): base(controller) {}

        public override void CallResult(CommandResult commandResult)
        {
            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                Controller.DriveThruScreen.photos.Add(commandResult.Value);
            }
            else
            {
                // The empty placeholder keeps photos[i] matching orders[i] even when a photo is
                // missing.
                Controller.DriveThruScreen.photos.Add(String.Empty);
                if (commandResult.CommandResultType == CommandResultTypes.Error &&
                    commandResult.ErrorCode == CommandResultErrorCodes.PhotoserviceUnavailable)
                {
                    // Only the PhotoserviceUnavailable error opens the breaker. Other failures are
                    // just logged, so the next order is still requested.
                    Controller.PhotoServiceCircuitBreaker.Open();
                }
                Controller.Log.Error("GetPhoto command was failed. Make sure that the PhotoService is available.");
            }

            Controller.DriveThruScreen.getPhotoIndex++;

            while (Controller.DriveThruScreen.getPhotoIndex < Controller.DriveThruScreen.orders.Count)
            {
                if (!Controller.IsPhotoExist(Controller.DriveThruScreen.orders[Controller.DriveThruScreen.getPhotoIndex].Id.ToString(), out string value))
                    break;

                Controller.DriveThruScreen.photos.Add(value);
                Controller.DriveThruScreen.getPhotoIndex++;
            }

            if (Controller.DriveThruScreen.getPhotoIndex < Controller.DriveThruScreen.orders.Count &&
                Controller.PhotoServiceCircuitBreaker.CanMakeRequest())
            {
                Controller.Function = "GetPhoto " +
                                      Controller.DriveThruScreen.orders[Controller.DriveThruScreen.getPhotoIndex].Id +
                                      "\n";
                // Example: with three orders and the index now at 1, Function becomes "GetPhoto
                // <id of orders[1]>" and the state becomes CallModel, so the model fetches that
                // photo and this handler runs again for it.
                Controller.ComponentState = ControllerStates.CallModel;
            }
            else
            {
                Controller.ComponentState = ControllerStates.UpdateView;
            }
        }
    }
}
