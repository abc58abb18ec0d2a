/*
 * Finishes a configuration update. Success marks the configuration for reload, reads it at once
 * and asks the model to close the UI application after the view updates; failure shows an error
 * asking the user to contact support.
 */
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
    public class CommandStartConfigUpdate : CommandBase
    {
        public CommandStartConfigUpdate(BusinessLogicControllerComponent controller) : base(controller) { }

        public override void CallResult(CommandResult commandResult)
        {
            Controller.Log.Trace("Processing {@Result} outcome of {@CommandName} command.", commandResult.CommandResultType, "StartConfigUpdate");

            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                Controller.NeedReloadConfigurationData = true;
                Controller.ReadConfigurationData();
                Controller.Function = "CloseUiApplication ";
                Controller.ComponentState = ControllerStates.CallModelAfterViewUpdate;
            }
            else
                Controller.ShowError(InternalMessage.ConfigurationFilesInstallationErrorContactSupport, false);

            // Runs on both outcomes, so the updater is told the update is done even when
            // installation failed.
            Controller.ConfigUpdater.SetUpdateDone();
        }
    }
}
