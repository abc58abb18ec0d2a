/*
 * Handles the reply to adding promo products. A failure only shows the reply's error text. Success
 * finishes the deletion count, clears the pre-auth function, waits for an order update and applies
 * the order XML through ProcessOrderChanged.
 */
using InterComponentContracts.Dto.Order;

using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
	public class CommandAddPromoProducts : CommandBase
	{
		public CommandAddPromoProducts(BusinessLogicControllerComponent controller)
			: base(controller)
		{
		}

		public override void CallResult(InterComponentContracts.Dto.CommandResult commandResult)
		{
			if (commandResult.CommandResultType != CommandResultTypes.Ok)
			{
				this.Controller.ShowError(commandResult.ErrorMessage);
				return;
			}

			DeletionCountHelper.FinishDeletion();
			this.Controller.BeforeAuthFunction = string.Empty;
			this.Controller.ComponentState = ControllerStates.WaitForOrderUpdate;

			var orderAsString = commandResult.Value;

			// When the reply carries no order, the saved order XML is reused and the saved
			// revision number is inserted right after the opening <Revision> tag. For example,
			// with the tag at index 10 the number goes in at index 20, ahead of the text already
			// there.
			if (string.IsNullOrEmpty(orderAsString))
			{
				orderAsString = this.Controller.OrderNew.SavedOrderString;
				int rIndex = string.IsNullOrEmpty(orderAsString) ? -1 : orderAsString.IndexOf("<Revision>");
				if (rIndex >= 0)
				{
					orderAsString = orderAsString.Substring(0, rIndex + "<Revision>".Length) +
					                this.Controller.OrderNew.SavedRevisionNumber +
					                orderAsString.Substring(rIndex + "<Revision>".Length);
				}
			}

			if (!string.IsNullOrWhiteSpace(orderAsString))
			{
				var order = XmlSerializerHelper.Deserialize<OrderDto>(orderAsString);

				this.Controller.ProcessOrderChanged(order, true);
			}
			else
			{
				this.Controller.Log.Error("Данные о заказе отсутствуют.");
			}
		}
	}
}
