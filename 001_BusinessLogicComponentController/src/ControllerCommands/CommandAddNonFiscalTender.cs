/*
 * Handles the reply to a non-fiscal payment. Success stores the paid amount and change from the
 * reply's XML, resets the screens and finishes the order. A warning keeps the previous function as
 * the retry command and asks for confirmation. Any other result shows an error and rolls the order
 * back to sales.
 */
using InterComponentContracts.Dto;

using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
	public class CommandAddNonFiscalTender : CommandBase
	{
		public CommandAddNonFiscalTender(BusinessLogicControllerComponent controller)
			: base(controller)
		{
		}

		public override void CallResult(CommandResult commandResult)
		{
			switch (commandResult.CommandResultType)
			{
				case CommandResultTypes.Ok:
					var addTenderCommandResult = XmlSerializerHelper.Deserialize<AddTenderCommandResult>(commandResult.Value);
					this.Controller.OrderNew.CashPaid = addTenderCommandResult.Paid;
					this.Controller.OrderNew.Change = addTenderCommandResult.Change;
					this.Controller.ResetScreens();
					this.Controller.FinishOrder();
					break;

				case CommandResultTypes.Warning:
					this.Controller.PaymentRetryCommand = this.Controller.PreviousFunction;
					this.Controller.ShowConfirmMessage(commandResult.WarningMessage);
					break;

				default:
					// When automatic fiscal session shifting is on, a shift-exceeded error or an
					// active auto-shift mode shows the shift error and returns, which skips the
					// sales rollback below.
					if (this.Controller.Settings.Common.AutoCloseAndOpenFiscalSessionEnabled)
					{
						if (commandResult.ErrorMessage == InternalMessage.PaymentErrorCashShiftExceeded
						    || this.Controller.IsAutoShiftDayFrMode)
						{
							this.Controller.ShowCashRegisterShiftExceedError();
							return;
						}
					}

					var errorMsg = InternalMessage.PaymentError;
					if (commandResult.IsMessageNeedToShowInUi)
					{
						errorMsg += " " + commandResult.ErrorMessage;
					}
					this.Controller.ShowError(errorMsg);
					this.Controller.Function = this.Controller.OrderNew.SetSalesStateBack();
					// SetSalesStateBack returns the next model function, and only a non-empty one
					// moves the controller to CallModel.
					if (!string.IsNullOrEmpty(this.Controller.Function))
					{
						this.Controller.ComponentState = ControllerStates.CallModel;
					}
					this.Controller.WorkingTimestampService.ResetPaymentBeginningTime();
					break;
			}
		}
	}
}
