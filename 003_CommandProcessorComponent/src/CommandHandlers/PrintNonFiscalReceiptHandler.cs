/*
 * Handles the non-fiscal receipt print command. It parses the space-separated command text into a
 * cheque number and an order id, loads that order through the context's scoped operation service,
 * and asks the payment service to print it under the registered cashier's credentials. The payment
 * service's boolean outcome decides between an Ok result and an error result carrying a predefined
 * message.
 */
using System;
using CommandProcessorComponent.Interfaces;
using CommandProcessorComponent.Services;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace CommandProcessorComponent.CommandHandlers
{
    public class PrintNonFiscalReceiptHandler : IPluginCommandHandler
    {
        private readonly CashierService cashierService;
        private readonly PaymentService paymentService;

        public PrintNonFiscalReceiptHandler(CashierService cashierService, PaymentService paymentService)
        {
            this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
            this.paymentService = paymentService ?? throw new ArgumentNullException(nameof(paymentService));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var command = CreateCommand(serializedCommandWithArguments);
            var result = new CommandResult(nameof(PrintNonFiscalReceipt));

            var order = ctx.ScopedOperationService.GetOrderById(command.OrderId.Value);
            // Failure here comes back as a false return value, which the branch below maps to an
            // error result instead of an Ok.
            var success = paymentService.TryPrintNonFiscalReceipt(ctx.ScopedOperationService, cashierService.GetRegisteredCashierCredentials(), order);

            if (success)
            {
                result.Ok();
            }
            else
            {
                result.Error(InternalMessage.NonFiscalReceiptPrintFailedRetry, true);
            }

            return result;
        }

        private static PrintNonFiscalReceipt CreateCommand(string command)
        {
            // Token 0 is not read. Token 1 is the cheque number and token 2 the order id, so "Cmd
            // 4 abc" yields cheque 4 and an order id built from "abc". Fewer than three tokens
            // throws IndexOutOfRangeException, and a non-numeric token 1 makes int.Parse throw
            // FormatException.
            var parameters = command.Split(' ');
            var chequeNumber = int.Parse(parameters[1]);
            var incomingOrderId = OrderId.CreateFromCommandArgument(parameters[2]);
            return new PrintNonFiscalReceipt(chequeNumber, incomingOrderId);
        }
    }
}
