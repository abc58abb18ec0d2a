/*
 * Removes all new payment items and virtual cash from an order, but only when there is something
 * to remove. Both deletions go into one edit session, which is submitted here unless an outer
 * session is open. The command string supplies only the station and order ids.
 */
using System;
using System.Linq;
using CommandProcessorComponent.Interfaces;
using CommandProcessorComponent.Services;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace CommandProcessorComponent.CommandHandlers
{
    public class DeleteOrderPaymentsHandler : IPluginCommandHandler
    {
        private readonly CashierService cashierService;
        private readonly PaymentService paymentService;

        public DeleteOrderPaymentsHandler(PaymentService paymentService, CashierService cashierService)
        {
            this.paymentService = paymentService ?? throw new ArgumentNullException(nameof(paymentService));
            this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var command = CreateCommand(serializedCommandWithArguments);

            var result = new CommandResult("DeleteOrderPayments");

            var order = ctx.ScopedOperationService.GetOrderById(command.OrderId.Value);

            // Credentials are fetched before the emptiness check, so they are obtained even when
            // nothing ends up being deleted.
            var credentials = cashierService.GetRegisteredCashierCredentials();

            // With no payment items and a virtual cash sum of zero or less, the result is returned
            // without calling Ok, and no session is created or touched.
            if (!order.Payments.Any() && paymentService.GetVirtualCashSum(order) <= 0m)
            {
                return result;
            }

            // The session is chosen by the SessionOpened flag alone, not by whether
            // GlobalEditSession happens to be set.
            var editSession = ctx.SessionOpened
                ? ctx.GlobalEditSession
                : ctx.ScopedOperationService.CreateEditSession();

            // Both deletions share one session, so they are submitted together or left pending
            // together.
            paymentService.DeleteAllNewPaymentItems(editSession, order);
            paymentService.DeleteVirtualCash(editSession, order);

            if (!ctx.SessionOpened)
            {
                ctx.ScopedOperationService.SubmitChanges(editSession, credentials);
            }

            result.Ok();

            return result;
        }

        private static DeleteOrderPayments CreateCommand(string command)
        {
            // Tokens 1 and 2 carry the station id and order id; token 0 and anything after token 2
            // are ignored.
            var parts = command.Split(' ');
            var stationId = int.Parse(parts[1]);
            var orderId = OrderId.CreateFromCommandArgument(parts[2]);

            return new DeleteOrderPayments(stationId, orderId);
        }
    }
}
