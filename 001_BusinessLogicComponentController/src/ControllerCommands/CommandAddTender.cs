/*
 * Handles the reply to a cash payment. Success stores the paid amount and change from the reply's
 * XML, zeroes CardPaid and SbpPaid and ends multi-order mode. Only when the cash covers the
 * receipt total does it unwind the screens, finish the order, queue any saved auto orders and show
 * a cash-limit or receipt-print notice. Failure shows either the shift-exceeded error or a prompt
 * to retry the previous function.
 */
using Entities.Enums;

using InterComponentContracts.Dto;

using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
	public class CommandAddTender : CommandBase
	{
		public CommandAddTender(BusinessLogicControllerComponent controller)
			: base(controller)
		{
		}

		public override void CallResult(CommandResult commandResult)
		{
			if (commandResult.CommandResultType == CommandResultTypes.Ok)
			{
				var addTenderCommandResult = XmlSerializerHelper.Deserialize<AddTenderCommandResult>(commandResult.Value);
				this.Controller.OrderNew.CashPaid = addTenderCommandResult.Paid;
				this.Controller.OrderNew.Change = addTenderCommandResult.Change;
				this.Controller.OrderNew.CardPaid = 0;
				this.Controller.OrderNew.SbpPaid = 0;
				this.Controller.MultiOrder = false;
				this.Controller.SaveOrderIdForMultiOrder();

				// A partial payment, for example 300 paid against a 500 total, stops here. The
				// amounts are stored and the screen stack is left untouched.
				if (this.Controller.OrderNew.CashPaid >= this.Controller.OrderNew.ReceiptTotal)
				{
					this.Controller.AdditionalScreen = string.Empty;
					// Checks the third entry from the top of the screen stack; with five states
					// the index is 2. If that entry is a message window, it is removed and two
					// screens are popped; otherwise all screens are reset.
					var modalWindowIndex = this.Controller.ScreenStates.Count - 3;
					if (modalWindowIndex >= 0
						 && this.Controller.ScreenStates[modalWindowIndex] == WindowState.Message)
					{
						// Удаляем окно с модальным сообщением, чтобы оно не показывалось после завершения платежа
						this.Controller.RemoveModalWindow();
						this.Controller.ShowPreviousScreen(true);
						this.Controller.ShowPreviousScreen(true);
					}
					else
					{
						this.Controller.ResetScreens();
					}

					this.Controller.FinishOrder();
					this.Controller.Function = string.Empty;
					if (this.Controller.WindowState == WindowState.Message)
					{
						this.Controller.Function += this.Controller.OrderNew.GetSavedAutoOrders();
					}

					// The cash-limit notice takes precedence, so the non-fiscal receipt retry
					// prompt is shown only when no collection is needed.
					if (addTenderCommandResult.NeedIncassation)
					{
						this.Controller.ShowError(InternalMessage.CashLimitExceeded);
					}
					else if (this.Controller.Settings.Common.NonFiscalChequePrintEnabled && addTenderCommandResult.NonFiscalReceiptPrintedError)
					{
						this.Controller.NeedRetryPrintNonFiscalReceipt = true;
						this.Controller.ShowConfirmMessage(InternalMessage.NonFiscalReceiptPrintFailedRetry);
					}

					if (!string.IsNullOrEmpty(this.Controller.Function))
					{
						this.Controller.ComponentState = ControllerStates.CallModel;
					}
				}
			}
			else
			{
				if (this.Controller.Settings.Common.AutoCloseAndOpenFiscalSessionEnabled)
				{
					if (commandResult.ErrorMessage == InternalMessage.PaymentErrorCashShiftExceeded
					    || this.Controller.IsAutoShiftDayFrMode)
					{
						this.Controller.ShowCashRegisterShiftExceedError();
						return;
					}
				}

				this.Controller.PaymentRetryCommand = this.Controller.PreviousFunction;
				this.Controller.ShowConfirmMessage(this.Controller.CreatePaymentErrorMessage(commandResult.IsMessageNeedToShowInUi, commandResult.ErrorMessage));
			}
		}
	}
}
