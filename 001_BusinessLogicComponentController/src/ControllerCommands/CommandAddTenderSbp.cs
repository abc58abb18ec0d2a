/*
 * Handles the reply to a payment recorded as SbpPaid, following the same steps as the card
 * handler. Success zeroes change, cash, CardPaid and the payment flags, and unwinds the screen
 * stack. It then saves the order id, finishes the order, may queue saved auto orders and resets
 * the deletion count, without checking the receipt total. Failure keeps the retry command and then
 * shows either the shift error or a retry prompt.
 */
using Entities.Enums;

using InterComponentContracts.Dto;

using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
	public class CommandAddTenderSbp : CommandBase
	{
		public CommandAddTenderSbp(BusinessLogicControllerComponent controller)
			: base(controller)
		{
		}

		public override void CallResult(CommandResult commandResult)
		{
			if (commandResult.CommandResultType == CommandResultTypes.Ok)
			{
				var addTenderCommandResult = XmlSerializerHelper.Deserialize<AddTenderCommandResult>(commandResult.Value);
				this.Controller.OrderNew.SbpPaid = addTenderCommandResult.Paid;
				this.Controller.OrderNew.Change = 0;
				this.Controller.OrderNew.CashPaid = 0;
				this.Controller.OrderNew.CardPaid = 0;
				this.Controller.OrderNew.PaymentExist = false;
				this.Controller.OrderNew.ProcessedPaymentExist = false;
				this.Controller.MultiOrder = false;
				this.Controller.AdditionalScreen = string.Empty;
				// Checks the entry just below the top of the screen stack; with four states the
				// index is 2. A message window there is removed and one screen is popped; any
				// other window resets all screens.
				var modalWindowIndex = this.Controller.ScreenStates.Count - 2;
				if (modalWindowIndex >= 0
				     && this.Controller.ScreenStates[modalWindowIndex] == WindowState.Message)
				{
					// Удаляем окно с модальным сообщением, чтобы оно не показывалось после завершения платежа
					this.Controller.RemoveModalWindow();
					this.Controller.ShowPreviousScreen(true);
				}
				else
				{
					this.Controller.ResetScreens();
				}

				this.Controller.SaveOrderIdForMultiOrder();
				this.Controller.FinishOrder();
				this.Controller.Function = string.Empty;
				// Saved auto orders are added only when a message window is still current after
				// FinishOrder, and a non-empty function is later sent to the model.
				if (this.Controller.WindowState == WindowState.Message)
				{
					this.Controller.Function += this.Controller.OrderNew.GetSavedAutoOrders();
				}
				
				if (this.Controller.Settings.Common.NonFiscalChequePrintEnabled && addTenderCommandResult.NonFiscalReceiptPrintedError)
				{
					this.Controller.NeedRetryPrintNonFiscalReceipt = true;
					this.Controller.ShowConfirmMessage(InternalMessage.NonFiscalReceiptPrintFailedRetry);
				}
				if (!string.IsNullOrEmpty(this.Controller.Function))
				{
					this.Controller.ComponentState = ControllerStates.CallModel;
				}

				DeletionCountHelper.Reset();
			}
			else
			{
				// Assigned before the shift check, so the retry command survives even when the
				// shift-exceeded error is shown instead.
				this.Controller.PaymentRetryCommand = this.Controller.PreviousFunction;
				if (this.Controller.Settings.Common.AutoCloseAndOpenFiscalSessionEnabled)
				{
					if (commandResult.ErrorMessage == InternalMessage.PaymentErrorCashShiftExceeded 
							|| this.Controller.IsAutoShiftDayFrMode)
					{
						this.Controller.ShowCashRegisterShiftExceedError();
						return;
					}
				}
				this.Controller.ShowConfirmMessage(this.Controller.CreatePaymentErrorMessage(commandResult.IsMessageNeedToShowInUi, commandResult.ErrorMessage));
			}
		}
	}
}
