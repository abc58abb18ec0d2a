/*
 * Handles the reply to adding a QR code. A failure shows a support message when the error contains
 * the configured remote-server error text, and otherwise shows the raw error. It then drops the
 * last QR code in the order's list and deletes the order if it is empty. Success only leaves a
 * message window that is still open.
 */
using Entities.Enums;

using InterComponentContracts.Dto;

using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
	public class CommandAddQR : CommandBase
	{
		public CommandAddQR(BusinessLogicControllerComponent controller)
			: base(controller)
		{
		}

		public override void CallResult(CommandResult commandResult)
		{
			if (commandResult.CommandResultType != CommandResultTypes.Ok)
			{
				if (commandResult.ErrorMessage != null && commandResult.ErrorMessage.Contains(this.Controller.Settings.Exceptions.RemoteServerError))
				{
					this.Controller.ShowError(InternalMessage.LoyaltyPluginErrorContactSupport);
				}
				else
				{
					this.Controller.ShowError(commandResult.ErrorMessage);
				}

				if (this.Controller.OrderNew.QrCodes.Count > 0)
				{
					this.Controller.OrderNew.QrCodes.RemoveRange(this.Controller.OrderNew.QrCodes.Count - 1, 1);
				}

				this.Controller.DeleteOrderIfEmpty();
			}
			else
			{
				if (this.Controller.WindowState == WindowState.Message)
				{
					this.Controller.ShowPreviousScreen(false);
				}
			}
		}
	}
}
