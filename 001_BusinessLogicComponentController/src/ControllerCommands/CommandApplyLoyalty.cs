/*
 * Handles the reply to applying loyalty points, and always closes the previous screen first. On
 * success, an "error" code in the reply's XML puts an unknown-balance title, plus any description,
 * on the tender window; other codes leave the title alone. A failed reply shows a support message,
 * and the view is refreshed in every case.
 */
using InterComponentContracts.Dto;
using InterComponentContracts.Dto.Promo;

using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
	public class CommandApplyLoyalty : CommandBase
	{
		public CommandApplyLoyalty(BusinessLogicControllerComponent controller)
			: base(controller)
		{
		}

		public override void CallResult(CommandResult commandResult)
		{
			this.Controller.ShowPreviousScreen(false);
			if (commandResult.CommandResultType == CommandResultTypes.Ok)
			{
				var loyaltyDto = XmlSerializerHelper.Deserialize<ApplyLoyaltyPointsDto>(commandResult.Value);
				if (loyaltyDto.Code == "error")
				{
					var balance = string.IsNullOrWhiteSpace(loyaltyDto.Description)
							? InternalMessage.LoyaltyUnknownBalance
							: InternalMessage.LoyaltyUnknownBalance + " " + loyaltyDto.Description;
					this.Controller.TenderWindowTitle = balance;
				}
			}
			else
			{
				this.Controller.ShowError(InternalMessage.LoyaltyPluginErrorContactSupport);
			}
			this.Controller.ComponentState = ControllerStates.UpdateView;
		}
	}
}
