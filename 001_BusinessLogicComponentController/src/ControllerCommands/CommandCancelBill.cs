/*
 * Handles the reply to cancelling an order's bill, and the path depends on whether the user action
 * was Id.ИзмЗаказа or Id.ОтмЗаказа. Errors and warnings show a message, or force-close the order
 * for Id.ОтмЗаказа. Success either returns to editing, first cancelling loyalty points already
 * written off, or deletes all items. Any resulting function is sent to the model.
 */
using InterComponentContracts.Dto;

using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
	public class CommandCancelBill : CommandBase
	{
		/// <summary>
		/// A format with one placeholder for the reply's error text. It is used only for
		/// Id.ИзмЗаказа when that text is not blank.
		/// </summary>
		private const string ErrorMsg =
			"Не удалось отменить счет заказа. '{0}'. Нажмите ОК для продолжения работы. При необходимости обратитесь в службу поддержки!";

		public CommandCancelBill(BusinessLogicControllerComponent controller)
			: base(controller)
		{
		}

		public override void CallResult(CommandResult commandResult)
		{
			switch (commandResult.CommandResultType)
			{
				case CommandResultTypes.Error:
				case CommandResultTypes.Warning:
					var errorMsg = "Не удалось отменить счет заказа.";
					if (this.Controller.ControllerUserAction == Id.ИзмЗаказа.ToString() && !string.IsNullOrWhiteSpace(commandResult.ErrorMessage))
					{
						errorMsg = string.Format(ErrorMsg, commandResult.ErrorMessage);
						this.Controller.ShowError(errorMsg);
					}
					else if (this.Controller.ControllerUserAction == Id.ОтмЗаказа.ToString())
					{
						this.Controller.Function = this.Controller.OrderNew.ForceCloseOrder();
						this.Controller.ComponentState = ControllerStates.CallModel;
					}
					else
					{
						this.Controller.ShowError(errorMsg);
					}
					break;

				case CommandResultTypes.Ok:
					if (this.Controller.ControllerUserAction == Id.ИзмЗаказа.ToString())
					{
						// If points were already written off, they are cancelled first. The flag
						// tells the loyalty-cancel handler that the request came from editing.
						if (this.Controller.OrderNew.LoyaltyPointsStatus == Entities.Enums.LoyaltyPointsStatus.WriteOffCompleted)
						{
							this.Controller.ChangeToPreloaderBeforeCallModel();
							this.Controller.NeedReturnToEditAfterCancelLoyalty = true;
							this.Controller.Function = this.Controller.OrderNew.InternalOrder.GetCancelApplyLoyaltyFunc();
						}
						else
						{
							this.Controller.ReturnToEditFromTender();
						}
					}
					else if (this.Controller.ControllerUserAction == Id.ОтмЗаказа.ToString())
					{
						this.Controller.ShowPreviousScreen(false);
						this.Controller.OrderNew.DeleteAllItems(out this.Controller.Function);
					}
	
					if (!string.IsNullOrEmpty(this.Controller.Function))
					{
						this.Controller.ComponentState = ControllerStates.CallModel;
					}

					break;

				default:
					this.Controller.Log.Warn("Unsuported command result.");
					break;
			}
		}
	}
}
