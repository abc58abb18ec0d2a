/*
 * Passes a manager authorisation reply to each pending consumer: the manager-permission action and
 * the pre-auth deletion function each get the result when set. Both may run, and the manager auth
 * text is cleared afterwards.
 */
using InterComponentContracts.Dto;

using Brarovo.Front.Api.TordeNo.Common;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
	public class CommandCheckManagerPermissions : CommandBase
	{
		public CommandCheckManagerPermissions(BusinessLogicControllerComponent controller)
			: base(controller)
		{
		}

		public override void CallResult(CommandResult commandResult)
		{
			if (!string.IsNullOrEmpty(this.Controller.ActionWithManagerPermissions))
			{
				this.Controller.ProcessAuthResult(commandResult);
			}

			if (!string.IsNullOrEmpty(this.Controller.BeforeAuthFunction))
			{
				this.Controller.ProcessDeletionAuthResult(commandResult);
			}

			this.Controller.SetManagerAuthText(string.Empty);
		}
	}
}
