/*
 * Handles the result of cancelling a processed payment. Success clears the order's paid amounts
 * and payment flags. If the cancel was required before opening a restored order, success also
 * reports the cancel and resets the retry state. In that mode, failure retries for up to five
 * attempts three seconds apart, then shows a final error and sets the force-close flag. Outside
 * that mode, failure stores a retry command and shows the time of failure.
 */
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using System;
using System.Threading;

namespace BusinessLogicComponent.Controller.ControllerCommands
{
    public class CommandUnprocessPayment : CommandBase
    {
        /// <summary>
        /// Pause before each retry. Thread.Sleep blocks the calling thread for the full three
        /// seconds.
        /// </summary>
        private readonly TimeSpan delay = TimeSpan.FromSeconds(3);

        public CommandUnprocessPayment(BusinessLogicControllerComponent controller)
            : base(controller)
        {
        }

        public override void CallResult(InterComponentContracts.Dto.CommandResult commandResult)
        {
            if (commandResult.CommandResultType == CommandResultTypes.Ok)
            {
                if (Controller.NeedUnprocessPaymentBeforeOpenOrder)
                {
                    Controller.ShowError(InternalMessage.PaymentCanceled, true);
                    Controller.NeedUnprocessPaymentBeforeOpenOrder = false;
                    // Reset to 1, the same value set after the final failure, so the next cancel
                    // sequence counts from 1.
                    Controller.UnprocessPaymentAttempt = 1;
                    Controller.ComponentState = ControllerStates.UpdateView;
                }

                // Paid amounts and flags are cleared on every successful cancel, whether or not
                // the restore flag was set.
                Controller.OrderNew.CardPaid = 0;
                Controller.OrderNew.CashPaid = 0;
                Controller.OrderNew.SbpPaid = 0;
                Controller.OrderNew.PaymentExist = false;
                Controller.OrderNew.ProcessedPaymentExist = false;
            }
            else
            {
                if (Controller.NeedUnprocessPaymentBeforeOpenOrder)
                {
                    // The counter starts at 1, so retries run while it is 1 to 4. The messages
                    // show attempts 2 to 5 of 5, and a failure with the counter at 5 ends the
                    // retries.
                    if (Controller.UnprocessPaymentAttempt < 5)
                    {
                        Thread.Sleep(delay);
                        Controller.UnprocessPaymentAttempt++;
                        Controller.ShowMessage(
                            string.Format(
                                InternalMessage.UnfinishedPaymentOnOrderRestore,
                                Controller.UnprocessPaymentAttempt,
                                5),
                            true);
                        // The new cancel function runs only after the view shows the attempt
                        // message.
                        Controller.Function = Controller.OrderNew.UnprocessPayment();
                        Controller.ComponentState = ControllerStates.CallModelAfterViewUpdate;
                    }
                    else
                    {
                        // Server text is included only when flagged for the UI and not blank;
                        // otherwise the format receives an empty string.
                        var message = commandResult.IsMessageNeedToShowInUi && !string.IsNullOrWhiteSpace(commandResult.ErrorMessage)
                            ? commandResult.ErrorMessage
                            : string.Empty;

                        Controller.ShowError(
                            string.Format(
                                InternalMessage.PaymentCancelError,
                                message),
                            true);
                        Controller.NeedUnprocessPaymentBeforeOpenOrder = false;
                        Controller.UnprocessPaymentAttempt = 1;

                        // Set together with the final error, alongside resetting the restore flag
                        // and counter.
                        Controller.NeedForceCloseAfterOnClickOk = true;
                        Controller.ComponentState = ControllerStates.UpdateView;
                    }
                }
                else
                {
                    Controller.ShowError(
                        string.Format(
                            InternalMessage.PaymentCancelErrorRetry,
                            DateTime.Now.ToString("HH:mm:ss")),
                        true);
                    // Nothing is retried automatically here. The cancel function is kept in
                    // PaymentRetryCommand, and the message carries the current time as HH:mm:ss.
                    Controller.PaymentRetryCommand = Controller.OrderNew.UnprocessPayment();
                }
            }
        }
    }
}
