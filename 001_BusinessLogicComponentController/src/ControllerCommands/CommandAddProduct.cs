/*
 * Handles the reply to an add-product command. Ok waits for the updated order, while Error shows a
 * message and may delete an order left empty. Other result types do nothing.
 */
using InterComponentContracts.Dto;

using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
	public class CommandAddProduct : CommandBase
	{
		public CommandAddProduct(BusinessLogicControllerComponent controller)
			:base(controller)
		{
		}

		public override void CallResult(CommandResult commandResult)
		{
			switch (commandResult.CommandResultType)
			{
				case CommandResultTypes.Error:
					// Stop-list and not-found messages are shown as given, with the last two
					// matched by prefix. Every other error, or a null one, is replaced by the
					// generic product-not-found text.
					if (commandResult.ErrorMessage != null &&
					    (commandResult.ErrorMessage == InternalMessage.ProductInStopListSaleImpossible ||
					     commandResult.ErrorMessage.StartsWith(InternalMessage.IngredientsInStopListSaleImpossible) ||
					     commandResult.ErrorMessage.StartsWith(InternalMessage.ProductNotFoundNotSold)))
					{
						this.Controller.ErrorMsg = commandResult.ErrorMessage;
					}
					else
					{
						this.Controller.ErrorMsg = InternalMessage.ProductNotFound;
					}
					this.Controller.ShowError(this.Controller.ErrorMsg);
					// Write-off and refund-by-product modes keep the order even when it is empty.
					if (!this.Controller.IsWriteOffMode && !this.Controller.IsRefundByProductMode)
					{
						this.Controller.DeleteOrderIfEmpty();
					}
					break;

				case CommandResultTypes.Ok:
					this.Controller.ComponentState = ControllerStates.WaitForOrderUpdate;
					break;
			}
		}
	}
}
