/*
 * Handles the reply to cancelling loyalty points, and closes the previous screen first. An "ok"
 * code sets a points-not-deducted title on the tender window. Any other code sets a
 * cancellation-error title with the reply's description. A failed reply shows a
 * write-off-unavailable error.
 */
using InterComponentContracts.Dto;
using InterComponentContracts.Dto.Promo;

using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
	public class CommandCancelApplyLoyalty : CommandBase
	{
		public CommandCancelApplyLoyalty(BusinessLogicControllerComponent controller)
			: base(controller)
		{
		}

		public override void CallResult(CommandResult commandResult)
		{
			this.Controller.ShowPreviousScreen(false);
			if (commandResult.CommandResultType == CommandResultTypes.Ok)
			{
				var loyaltyDto = XmlSerializerHelper.Deserialize<ApplyLoyaltyPointsDto>(commandResult.Value);
				if (loyaltyDto.Code == "ok")
				{
					this.Controller.TenderWindowTitle = InternalMessage.LoyaltyPointsWillNotBeDeducted;

					// Если прицепом к выбора лояльности был переход дальше, то нажатие на Cancel просто возвращает в тендер
					if (this.Controller.NeedReturnToEditAfterCancelLoyalty || this.Controller.NeedReturnToListAfterCancelLoyalty
					    || this.Controller.NeedReturnToPrepareSalesAfterCancelLoyalty || this.Controller.NeedReturnToDriveThruAfterCancelLoyalty)
					{
						// The popup appears only when one of the four
						// NeedReturn...AfterCancelLoyalty flags is set. For example, the
						// cancel-bill handler sets NeedReturnToEditAfterCancelLoyalty before
						// asking the model for this cancellation.
						this.Controller.ShowError(InternalMessage.LoyaltyPointsCancelledPopUpMessage);
					}
				}
				else
				{
					var balance = string.IsNullOrWhiteSpace(loyaltyDto.Description)
							? InternalMessage.LoyaltyPointsCancellationError
							: InternalMessage.LoyaltyPointsCancellationError + " " + loyaltyDto.Description;
					this.Controller.TenderWindowTitle = balance;
				}
			}
			else
			{
				this.Controller.ShowError(InternalMessage.LoyaltyWriteOffNotAvailable);
			}
		}
	}
}
