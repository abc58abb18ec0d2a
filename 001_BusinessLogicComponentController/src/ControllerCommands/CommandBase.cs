using Entities.Enums;

using InterComponentContracts.Dto;

using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
	using Brarovo.Front.Api.TordeNo.Common;

	/// <summary>
	/// Base class for command result handlers. Subclasses override CallResult, and the base version
	/// ignores the result.
	/// </summary>
	public class CommandBase
	{
		protected BusinessLogicControllerComponent Controller;

		public CommandBase(BusinessLogicControllerComponent controller)
		{
			this.Controller = controller;
		}

		/// <summary>
		/// Moves an order out of a prepare state. Failure returns it to the state it was prepared
		/// from (sales, or subtotal), and success advances the state. A null order is skipped.
		/// </summary>
		public void OrderStateHandler(CommandResult commandResult)
		{
			if (this.Controller.OrderNew != null && this.Controller.OrderNew.State == OrderState.PrepareSubTotal)
			{
				if (commandResult.CommandResultType != CommandResultTypes.Ok)
				{
					this.Controller.OrderNew.State = OrderState.Sales;
				}
				else
				{
					this.Controller.SetTotalStateAfterPrepare();
				}
			}

			if (this.Controller.OrderNew != null && this.Controller.OrderNew.State == OrderState.PrepareSales)
			{
				if (commandResult.CommandResultType != CommandResultTypes.Ok)
				{
					this.Controller.OrderNew.State = OrderState.SubTotal;
				}
				else
				{
					this.Controller.SetSaleStateAfterPrepare();
				}
			}
		}

		public virtual void CallResult(CommandResult commandResult)
		{
		}
	}
}
