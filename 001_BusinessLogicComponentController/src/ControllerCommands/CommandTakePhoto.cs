/*
 * Handles the take-photo command result. Only a failure with the photo-service-unavailable code
 * opens the circuit breaker and logs an error. In every case, processing of the POS user action
 * then continues.
 */
using NLog;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
    public class CommandTakePhoto : CommandBase
    {
        public CommandTakePhoto(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void CallResult(InterComponentContracts.Dto.CommandResult commandResult)
        {
            if (commandResult.CommandResultType == CommandResultTypes.Error
                && commandResult.ErrorCode == CommandResultErrorCodes.PhotoserviceUnavailable)
            {
                Controller.PhotoServiceCircuitBreaker.Open();
                Controller.Log.Error($"TakePhoto command was failed. Make sure that the PhotoService is available.");
            }

            // Runs whatever the photo outcome, so a failed photo does not stop the user action.
            Controller.ProcessPosUserAction();
        }
    }
}
