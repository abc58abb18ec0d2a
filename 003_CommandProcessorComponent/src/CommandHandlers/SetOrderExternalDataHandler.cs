/*
 * Adds a key/value external data item to an order. The command text supplies the order id, the
 * public flag, the key and a value that may contain spaces. The order is loaded and the data is
 * added inside an edit session. That session is submitted with the registered cashier's
 * credentials unless the caller has a session open.
 */
using System;
using System.Linq;
using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace CommandProcessorComponent.CommandHandlers
{
    public class SetOrderExternalDataHandler : IPluginCommandHandler
    {
        private readonly CashierService cashierService;

        public SetOrderExternalDataHandler(CashierService cashierService)
        {
            this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var command = CreateCommand(serializedCommandWithArguments);

            var result = new CommandResult(nameof(SetOrderExternalData));

            // The order is read through the static plugin context's operations, not the context's
            // scoped operation service used elsewhere in this handler.
            var order = Brarovo.Front.Api.PluginContext.Operations.GetOrderById(command.OrderId.Value);

            // The context's global edit session is reused when present; otherwise a session is
            // created for this command alone.
            var editSession = ctx.GlobalEditSession ?? ctx.ScopedOperationService.CreateEditSession();

            editSession.AddOrderExternalData(command.Key,
                new ExternalDataItem(command.Value, command.IsPublic), order);

            // When the caller has opened a session, the addition is left in it unsubmitted.
            if (!ctx.SessionOpened)
            {
                var credendials = cashierService.GetRegisteredCashierCredentials();
                ctx.ScopedOperationService.SubmitChanges(editSession, credendials);
            }
            
            result.Ok();

            return result;
        }

        private static SetOrderExternalData CreateCommand(string command)
        {
            var parameters = command.Split(' ');
            var number = int.Parse(parameters[1]);
            var orderId = OrderId.CreateFromCommandArgument(parameters[2]);
            var isPublic = bool.Parse(parameters[3]);
            var key = parameters[4];
            var value = string.Empty;
            // Tokens from index 5 on are rejoined with spaces, so "Cmd 2 id false tag a b" stores
            // "a b" under "tag". With only five tokens, the value stays empty.
            if (parameters.Length > 5)
            {
                value = string.Join(" ", parameters.Skip(5));
            }
            return new SetOrderExternalData(number, orderId, key, value, isPublic);
        }
    }
}
