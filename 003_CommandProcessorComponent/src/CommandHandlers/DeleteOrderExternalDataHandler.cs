/*
 * Parses a space-separated command, loads the target order and deletes one external data entry
 * from it by key. The change goes into the caller's shared edit session when there is one;
 * otherwise it goes into a new session that is submitted at once with the registered cashier's
 * credentials.
 */
using System;
using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace CommandProcessorComponent.CommandHandlers
{
    public class DeleteOrderExternalDataHandler : IPluginCommandHandler
    {
        private readonly CashierService cashierService;

        public DeleteOrderExternalDataHandler(CashierService cashierService)
        {
            this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var command = CreateCommand(serializedCommandWithArguments);

            var result = new CommandResult("DeleteOrderExternalData");

            var order = ctx.ScopedOperationService.GetOrderById(command.OrderId.Value);

            // Reusing the shared session lets a surrounding batch collect this change with its
            // other edits; a fresh session is created only when none is shared.
            var editSession = ctx.GlobalEditSession ?? ctx.ScopedOperationService.CreateEditSession();

            editSession.DeleteOrderExternalData(command.Key, order);

            // When a session is open, the change is left pending for whoever submits that session,
            // instead of being submitted here.
            if (!ctx.SessionOpened)
            {
                ctx.ScopedOperationService.SubmitChanges(editSession, cashierService.GetRegisteredCashierCredentials());
            }

            result.Ok();

            return result;
        }

        public static DeleteOrderExternalData CreateCommand(string command)
        {
            // Token 0 is not read; tokens 1 to 3 are the station id, order id and key, so "X 4
            // <orderId> promo" gives station 4 and key "promo". Fewer than four tokens throws
            // IndexOutOfRangeException, and a non-numeric station id throws FormatException.
            var parts = command.Split(' ');

            var stationId = int.Parse(parts[1]);
            var orderId = OrderId.CreateFromCommandArgument(parts[2]);
            var key = parts[3];

            return new DeleteOrderExternalData(stationId, orderId, key);
        }
    }
}
