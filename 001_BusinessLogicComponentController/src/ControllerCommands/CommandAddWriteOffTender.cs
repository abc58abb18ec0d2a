/*
 * Handles the reply to a write-off payment. Success stores the paid amount and change and saves
 * the order id for multi-order. In employee-food mode it also sets the write-off reason to the
 * configured employee-meals payment type name, then resets the screens and finishes the order. A
 * warning asks to confirm a retry of the previous function. Any other result shows the shift error
 * or a payment error and rolls the order back to sales.
 */
using InterComponentContracts.Dto;

using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
	public class CommandAddWriteOffTender : CommandBase
	{
		public CommandAddWriteOffTender(BusinessLogicControllerComponent controller)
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
					this.Controller.SaveOrderIdForMultiOrder();
					if (this.Controller.IsEmployeeFoodMode)
					{
						this.Controller.OrderNew.WriteOffReason = this.Controller.Settings.PaymentTypes.EmployeeMealsPaymentTypeName;
					}

					this.Controller.ResetScreens();
					this.Controller.FinishOrder();
					break;

				case CommandResultTypes.Warning:
					this.Controller.PaymentRetryCommand = this.Controller.PreviousFunction;
					this.Controller.ShowConfirmMessage(commandResult.WarningMessage);
					break;

				default:
					if (this.Controller.Settings.Common.AutoCloseAndOpenFiscalSessionEnabled)
					{
						if (commandResult.ErrorMessage == InternalMessage.PaymentErrorCashShiftExceeded
						    || this.Controller.IsAutoShiftDayFrMode)
						{
							this.Controller.ShowCashRegisterShiftExceedError();
							return;
						}
					}

					string errorMsg = InternalMessage.PaymentError;
					// The reply's own error text is added to the generic payment error only when
					// the reply marks it for display in the UI.
					if (commandResult.IsMessageNeedToShowInUi)
					{
						errorMsg += " " + commandResult.ErrorMessage;
					}
					this.Controller.ShowError(errorMsg);
					// Rolls the order back to sales, and a non-empty function returned by that
					// call is sent to the model next.
					this.Controller.Function = this.Controller.OrderNew.SetSalesStateBack();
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
