/*
 * Handles the reply to an automatic cash register session shift. Success resends the function
 * saved before the shift. Failure turns on IsAutoShiftDayFrMode, which the payment handlers check
 * before showing the shift error, and shows the error text.
 */
using InterComponentContracts.Dto;

using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
	public class CommandAutoShiftCashRegisterSession : CommandBase
	{
		public CommandAutoShiftCashRegisterSession(BusinessLogicControllerComponent controller)
			: base(controller)
		{
		}

		public override void CallResult(CommandResult commandResult)
		{
			if (commandResult.CommandResultType == CommandResultTypes.Ok)
			{
				this.Controller.Function = this.Controller.BeforeAutoShiftDayFunction;
				this.Controller.ComponentState = ControllerStates.CallModel;
			}
			else
			{
				this.Controller.IsAutoShiftDayFrMode = true;
				this.Controller.ShowError(commandResult.ErrorMessage);
			}
		}
	}
}
