/*
 * Attaches a key/value external data item to the kitchen order that belongs to a given order. The
 * order is loaded by id and its kitchen order is looked up. The data is then added or updated
 * directly through the scoped operation service, without an edit session or cashier credentials.
 * An order without a kitchen order counts as success, with nothing written.
 */
using System;
using System.Linq;
using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using Brarovo.Front.Api.Editors;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace CommandProcessorComponent.CommandHandlers
{
    public class SetKitchenOrderExternalDataHandler : IPluginCommandHandler
    {
        public SetKitchenOrderExternalDataHandler()
        {

        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var command = CreateCommand(serializedCommandWithArguments);

            var result = new CommandResult(nameof(SetOrderExternalData));

            var order = ctx.ScopedOperationService.GetOrderById(command.OrderId.Value);

            var kitchenOrder = ctx.ScopedOperationService.TryGetKitchenOrderByOrder(order);
            // A missing kitchen order is not an error: the command still returns Ok and skips the
            // write.
            if (kitchenOrder == null)
            {
                result.Ok();
                return result;
            }

            // The value and the public flag are wrapped in an ExternalDataItem stored under the
            // parsed key.
            ctx.ScopedOperationService.AddOrUpdateKitchenOrderExternalData(kitchenOrder, command.Key, new Brarovo.Front.Api.Data.Common.ExternalDataItem(command.Value, command.IsPublic));

            result.Ok();

            return result;
        }

        private static SetKitchenOrderExternalData CreateCommand(string command)
        {
            var parameters = command.Split(' ');
            var number = int.Parse(parameters[1]);
            var orderId = OrderId.CreateFromCommandArgument(parameters[2]);
            var isPublic = bool.Parse(parameters[3]);
            var key = parameters[4];
            // Everything after token 4 is rejoined with spaces so the value may contain spaces.
            // For example, "Cmd 1 id true note hot soup" gives value "hot soup". With exactly five
            // tokens, the value stays empty.
            var value = string.Empty;
            if (parameters.Length > 5)
            {
                value = string.Join(" ", parameters.Skip(5));
            }
            return new SetKitchenOrderExternalData(number, orderId, key, value, isPublic);
        }
    }
}
