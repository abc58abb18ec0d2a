/*
 * Handles the AddTenderSbp text command. CreateCommand parses the text into an AddTenderSbp
 * object, and Handle pays the referenced order with the Sbp payment type. Handle stops for orders
 * that are not fiscalized before payment, then locks and re-reads the order and may remove
 * payments before paying. It calls TryPayOrder only when the register status is 1; the other
 * statuses, including the one forced by the development flag, produce error messages. The Paid
 * value in the reply is taken from the order total rather than from the parsed tender.
 */
using System;
using InterComponentContracts.Commands;
using CommandProcessorComponent.Interfaces;
using CommandProcessorComponent.Services;
using InterComponentContracts.Dto;
using InterComponentServices;
using NLog;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using PaymentTypes = Brarovo.Front.Api.TordeNo.Common.Enums.PaymentTypes;

namespace CommandProcessorComponent.CommandHandlers
{
    public class AddTenderSbpHandler : IPluginCommandHandler
    {
        private readonly CashierService cashierService;

        private readonly ILogger logger;

        private readonly PaymentService paymentService;

        private readonly Settings settings;

        public AddTenderSbpHandler(ILogger logger, CashierService cashierService, Settings settings, PaymentService paymentService)
        {
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.paymentService = paymentService ?? throw new ArgumentNullException(nameof(paymentService));
        }
        
        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var command = CreateCommand(serializedCommandWithArguments);
            
            var commandResult = new CommandResult("AddTenderSbp");

            Brarovo.Front.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo = null;
            // ChequeData is set only when the command had a fifth token, so without it TryPayOrder
            // receives null cheque information.
            if (command.ChequeData != null)
            {
                chequeAdditionalInfo = command.ChequeData.SetChequeAdditionalInfo();
            }

            var order = ctx.ScopedOperationService.GetOrderById(command.OrderId.Value);
            
            if (!order.IsFiscalizedBeforePayment)
            {
                logger.Info("This order is not fiscalized. Command processing terminated.");
                commandResult.Error(InternalMessage.OrderNotFiscalized);
                return commandResult;
            }
            
            var cashierId = cashierService.GetRegisteredCashierCredentials();
            ctx.ScopedOperationService.LockOrder(order, cashierId);

            // The order is re-read after the lock, so the Sbp payment check and the payment use
            // the stored state.
            order = ctx.ScopedOperationService.GetOrderById(order.Id);
            // Cleanup runs only when IsOrderHasPaymentsForPay finds no payable Sbp payment on the
            // order.
            if (!paymentService.IsOrderHasPaymentsForPay(PaymentTypes.Sbp, order))
                paymentService.DeleteUnnecessaryPaymentsBeforePayOrder(ctx.ScopedOperationService, PaymentTypes.Sbp, order);

            var cashRegisterSessionState = ctx.ScopedOperationService.TryGetCashRegisterStatus(cashierId, logger);
            // The development flag overrides the real status with 2, which routes to the
            // exceeded-shift error without attempting payment.
            if (settings.DevParams.CashRegisterExceededStatusEnabled)
            {
                logger.Warn("Launched simulates exceeding the shift time on a cash register!");
                cashRegisterSessionState = 2;
            }

            var errionStr = string.Empty;
            var payOrderStatus = PayOrderStatus.Failed;
            // Paid is the order's ResultSum in minor units, so 99.90 gives 9990; Change is 0.
            var resultDto = new AddTenderCommandResult()
            {
                Paid = (int)(order.ResultSum * 100),
                Change = 0,
                NonFiscalReceiptPrintedError = false
            };
            
            //Cash register has been opened
            if (cashRegisterSessionState == 1)
            {
                payOrderStatus = paymentService.TryPayOrder(ctx.ScopedOperationService, order, cashierId, out errionStr, chequeAdditionalInfo);
            }
            //Cash register has been exceeded
            else if (cashRegisterSessionState == 2)
            {
                logger.Error("Cash register has been exceeded.");
                errionStr = InternalMessage.PaymentErrorCashShiftExceeded;
            }
            //Cash register has been closed
            else if (cashRegisterSessionState == 0)
            {
                logger.Error("Cash register was closed.");
                errionStr = InternalMessage.PaymentErrorCashSessionClosed;
            }
            //Cash register has never been opened
            else
            {
                logger.Warn("Cash register not initialized.");
                errionStr = InternalMessage.PaymentErrorFiscalPrinterUnavailable;
            }

            switch (payOrderStatus)
            {
                case PayOrderStatus.PaidSuccess:
                    commandResult.Ok(resultDto.Serialize());
                    break;
                case PayOrderStatus.PaidSuccessButNotPrintedNonFiscalReceipt:
                    resultDto.NonFiscalReceiptPrintedError = true;
                    commandResult.Ok(resultDto.Serialize());
                    break;
                case PayOrderStatus.Failed:
                    commandResult.Error(errionStr, true);
                    break;
            }
            
            return commandResult;
        }

        /// <summary>
        /// Splits on single spaces: index 1 is the integer terminal id and index 2 is passed to
        /// OrderId.CreateFromCommandArgument. Index 3 is the amount in minor units, and the
        /// optional index 4 is kept as raw cheque text. Missing tokens or non-numeric values throw.
        /// </summary>
        private static AddTenderSbp CreateCommand(string command)
        {
            var args = command.Split(' ');
            var terminalId = int.Parse(args[1]);
            var orderId = OrderId.CreateFromCommandArgument(args[2]);
            // The amount is divided by 100 in decimal, so "12345" becomes 123.45.
            var tenderValue = (decimal)int.Parse(args[3]) / 100.0m;
            string chequeDataArgument = null;
            if (args.Length > 4) chequeDataArgument = args[4];
            return new AddTenderSbp(terminalId, orderId, tenderValue, chequeDataArgument);
        }
    }
}
