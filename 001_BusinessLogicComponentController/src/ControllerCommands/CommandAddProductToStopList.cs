/*
 * Handles the reply to adding a product to the stop list. Success refreshes the view, and any
 * other result shows either a no-permission message or a generic error.
 */
using InterComponentContracts.Dto;

using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
	public class CommandAddProductToStopList : CommandBase
	{
		public CommandAddProductToStopList(BusinessLogicControllerComponent controller)
			: base(controller)
		{
		}

		public override void CallResult(CommandResult commandResult)
		{
			switch (commandResult.CommandResultType)
			{
				case CommandResultTypes.Ok:
					this.Controller.ComponentState = ControllerStates.UpdateView;
					break;

				default:
					// A permission failure is recognised by the substring PermissionDenied in the
					// error text. A null text counts as an unknown error.
					if (commandResult.ErrorMessage != null && commandResult.ErrorMessage.Contains("PermissionDenied"))
					{
						this.Controller.ErrorMsg = InternalMessage.NoStopListEditPermissions;
					}
					else
					{
						this.Controller.ErrorMsg = InternalMessage.UnknownError;
					}
					this.Controller.ShowError(this.Controller.ErrorMsg);
					break;
			}
		}
	}
}
