/*
 * Handles the reply to a multi-order check. An Ok value that parses as true turns multi-order mode
 * on, and false shows a limit-exceeded error. A failure or an unparsable value changes nothing,
 * and the view always refreshes.
 */
using InterComponentContracts.Dto;

using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
	public class CommandCheckIfMultiOrderAllowed : CommandBase
	{
		public CommandCheckIfMultiOrderAllowed(BusinessLogicControllerComponent controller)
			: base(controller)
		{
		}

		public override void CallResult(CommandResult commandResult)
		{
			bool multiOrderAllowed;
			if (commandResult.CommandResultType == CommandResultTypes.Ok &&
				bool.TryParse(commandResult.Value, out multiOrderAllowed))
			{
				if (multiOrderAllowed)
				{
					this.Controller.MultiOrder = true;
				}
				else
				{
					this.Controller.ShowError(InternalMessage.MultiOrderLimitExceeded);
				}
			}

			this.Controller.ComponentState = ControllerStates.UpdateView;
		}
	}
}
