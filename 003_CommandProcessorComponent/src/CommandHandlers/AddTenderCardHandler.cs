/*
 * Pays a fiscalized order by card in response to a space-separated text command and returns a
 * tender result or an error. Handle parses the order id, amount and optional cheque data, and
 * stops early for orders that are not fiscalized before payment. Otherwise it locks the order for
 * the registered cashier, reads it again and may delete payments before paying. It then reads the
 * cash register status and calls TryPayOrder only when that status is 1; every other status
 * becomes an error message. The resulting pay status is mapped onto the command result.
 */
using System;
using CommandProcessorComponent.Interfaces;
using CommandProcessorComponent.Services;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices;
using NLog;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using PaymentTypes = Brarovo.Front.Api.TordeNo.Common.Enums.PaymentTypes;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace CommandProcessorComponent.CommandHandlers
{
    public class AddTenderCardHandler : IPluginCommandHandler
    {
        private readonly ILogger logger;

        private readonly CashierService cashierService;

        private readonly Settings settings;

        private readonly PaymentService paymentService;

        public AddTenderCardHandler(ILogger logger,
            CashierService cashierService,
            Settings settings,
            PaymentService paymentService)
        {
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.paymentService = paymentService ?? throw new ArgumentNullException(nameof(paymentService));
        }

        /// <summary>
        /// Expects at least four space-separated tokens: index 2 is the order Guid, index 3 the
        /// amount in minor units as an integer, and index 4 optional cheque data; tokens 0 and 1
        /// are not read here. Too few tokens or unparsable values throw from the indexer or the
        /// Parse calls.
        /// </summary>
        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var args = serializedCommandWithArguments.Split(' ');
            var orderIdValue = args[2];
            // The integer is divided by 100 in decimal, so "15050" gives exactly 150.50.
            var tenderValue = (decimal)int.Parse(args[3]) / 100.0m;
            Brarovo.Front.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo = null;
            if (args.Length > 4) chequeAdditionalInfo = args[4].SetChequeAdditionalInfo();
            
            var commandResult = new CommandResult("AddTenderCard");
            
            var order = ctx.ScopedOperationService.GetOrderById(Guid.Parse(orderIdValue));

            if (!order.IsFiscalizedBeforePayment)
            {
                logger.Info("This order is not fiscalized. Command processing terminated.");
                commandResult.Error(InternalMessage.OrderNotFiscalized);
                return commandResult;
            }

            var cashierId = cashierService.GetRegisteredCashierCredentials();
            ctx.ScopedOperationService.LockOrder(order, cashierId);

            // The order is read again by id after the lock, so the payment checks below work from
            // the order as stored.
            order = ctx.ScopedOperationService.GetOrderById(order.Id);
            // DeleteUnnecessaryPaymentsBeforePayOrder runs only when IsOrderHasPaymentsForPay
            // reports no payable Card payment on the order.
            if (!paymentService.IsOrderHasPaymentsForPay(PaymentTypes.Card, order))
                paymentService.DeleteUnnecessaryPaymentsBeforePayOrder(ctx.ScopedOperationService, PaymentTypes.Card, order);

            var cashRegisterSessionState = ctx.ScopedOperationService.TryGetCashRegisterStatus(cashierId, logger);
            // With this development flag on, the real status is replaced by 2, so the exceeded
            // branch runs and no payment is attempted.
            if (settings.DevParams.CashRegisterExceededStatusEnabled)
            {
                logger.Warn("Launched simulates exceeding the shift time on a cash register!");
                cashRegisterSessionState = 2;
            }

            var error = string.Empty;
            // Starts as Failed, so every branch except the open-register one ends in the error
            // path with the message set in that branch.
            var result = PayOrderStatus.Failed;
            // Paid echoes the requested amount back in minor units, so 150.50 becomes 15050;
            // Change is 0 for a card tender.
            var resultDto = new AddTenderCommandResult()
            {
                Paid = (int)(tenderValue * 100),
                Change = 0,
                NonFiscalReceiptPrintedError = false
            };
            //Cash register has been opened
            if (cashRegisterSessionState == 1)
            {
                result = paymentService.TryPayOrder(ctx.ScopedOperationService, order, cashierId, out error, chequeAdditionalInfo);
            }
            //Cash register has been exceeded
            else if (cashRegisterSessionState == 2)
            {
                logger.Error("Cash register has been exceeded.");
                error = InternalMessage.PaymentErrorCashShiftExceeded;
            }
            //Cash register has been closed
            else if (cashRegisterSessionState == 0)
            {
                logger.Error("Cash register was closed.");
                error = InternalMessage.PaymentErrorCashSessionClosed;
            }
            //Cash register has never been opened
            else
            {
                logger.Warn("Cash register not initialized.");
                error = InternalMessage.PaymentErrorFiscalPrinterUnavailable;
            }

            switch (result)
            {
                case PayOrderStatus.PaidSuccess:
                    commandResult.Ok(resultDto.Serialize());
                    break;
                case PayOrderStatus.PaidSuccessButNotPrintedNonFiscalReceipt:
                    resultDto.NonFiscalReceiptPrintedError = true;
                    commandResult.Ok(resultDto.Serialize());
                    break;
                case PayOrderStatus.Failed:
                    // The message comes from TryPayOrder when the register was open, otherwise
                    // from the InternalMessage value chosen by the status branch.
                    commandResult.Error(error, true);
                    break;
            }

            return commandResult;
        }
    }
}
