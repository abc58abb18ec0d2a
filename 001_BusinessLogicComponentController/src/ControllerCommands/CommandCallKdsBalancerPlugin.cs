/*
 * Handles the reply to the Kds balancer plugin call. Success blocks the DtRunnerButtonState button
 * and then shows any returned text as a message, or else closes the current screen. Failure shows
 * the error text only when it is flagged for the UI, and otherwise shows a generic error.
 */
using InterComponentContracts.Dto;

using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
	public class CommandCallKdsBalancerPlugin : CommandBase
	{
		public CommandCallKdsBalancerPlugin(BusinessLogicControllerComponent controller)
			: base(controller)
		{
		}

		public override void CallResult(CommandResult commandResult)
		{
			if (commandResult.CommandResultType == CommandResultTypes.Ok)
			{
				this.Controller.DtRunnerButtonState.BlockButton();

				if (!string.IsNullOrWhiteSpace(commandResult.Value))
				{
					this.Controller.ShowError(commandResult.Value, false);
				}
				else
				{
					this.Controller.ShowPreviousScreen(false);
				}
			}
			else
			{
				var errorMsg = commandResult.IsMessageNeedToShowInUi ? commandResult.ErrorMessage : InternalMessage.UnknownError;
				this.Controller.ShowError(errorMsg, false);
			}
		}
	}
}
