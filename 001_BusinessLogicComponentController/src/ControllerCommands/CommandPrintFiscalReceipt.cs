/*
 * Handles the fiscal receipt print result for the current order. Ok moves on to payment according
 * to the order's FiscalizationType: card and SBP tenders are run as a POS user action carrying the
 * order total, and cash opens the Tender screen. Warning and Error both store a retry command in
 * FiscalizationRetryCommand and ask the cashier to confirm, except where automatic shift handling
 * takes over. CreateErrorMessage builds the text for the error prompt.
 */
using InterComponentContracts;
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using System;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
    public class CommandPrintFiscalReceipt : CommandBase
    {
        public CommandPrintFiscalReceipt(BusinessLogicControllerComponent controller): base(controller) {}

        public override void CallResult(CommandResult commandResult)
        {
            Controller.ShowPreviousScreen(false);

            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                if (Controller.OrderNew.FiscalizationType == FiscalizationType.Card)
                {
                    // The action is the command name, a space and the total, for example
                    // "AddTenderCard 350" for a total of 350; ProcessPosUserAction then runs it.
                    Controller.ControllerUserAction = "AddTenderCard " + Controller.OrderNew.InternalOrder.Total.ToString();
                    Controller.ProcessPosUserAction();
                }
                else if (Controller.OrderNew.FiscalizationType == FiscalizationType.Sbp)
                {
                    Controller.ControllerUserAction =
                        "AddTenderSbp " + Controller.OrderNew.InternalOrder.Total.ToString();
                    Controller.ProcessPosUserAction();
                }
                else if (Controller.OrderNew.FiscalizationType == FiscalizationType.Cash)
                {
                    Controller.ChangeScreen("Наличные", Entities.Enums.WindowState.Tender);
                }
            }
            else if (commandResult.CommandResultType == CommandResultTypes.Warning)
            {
                Controller.FiscalizationRetryCommand = Controller.OrderNew.PrintFiscalReceipt(Controller.OrderNew.FiscalizationType.ToString());
                Controller.ShowConfirmMessage(commandResult.WarningMessage, true);
            }
            else
            {
                if (Controller.Settings.Common.AutoCloseAndOpenFiscalSessionEnabled)
                {
                    // With automatic close and open of the fiscal session enabled, a
                    // shift-exceeded error or auto shift mode goes to the shift error flow, and no
                    // retry is prepared.
                    if (commandResult.ErrorMessage == InternalMessage.PaymentErrorCashShiftExceeded || Controller.IsAutoShiftDayFrMode)
                    {
                        Controller.ShowCashRegisterShiftExceedError();
                        return;
                    }
                }
                Controller.FiscalizationRetryCommand = Controller.OrderNew.PrintFiscalReceipt(Controller.OrderNew.FiscalizationType.ToString());
                Controller.ShowConfirmMessage(CreateErrorMessage(commandResult), true);
            }
        }


        private static string CreateErrorMessage(CommandResult commandResult)
        {
            var confirmMessage = InternalMessage.PrintFiscalReceiptError;
            // Example: with a message X meant for the UI, the text is PrintFiscalReceiptError, X
            // and the try-again suffix joined by spaces; without X the middle part is dropped, and
            // Trim removes spaces at the edges.
            if (commandResult.IsMessageNeedToShowInUi && !String.IsNullOrWhiteSpace(commandResult.ErrorMessage))
            {
                confirmMessage += " " + commandResult.ErrorMessage;
            }

            confirmMessage += " " + InternalMessage.TryPrintFiscalReceiptAgainSuffix;
            return confirmMessage.Trim();
        }
    }
}
