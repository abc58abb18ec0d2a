/*
 * Parses an order id from the command, asks DeliveryOrderService to cancel that new delivery
 * through the context's scoped operation service, and reports Ok once the call returns. Exceptions
 * are not caught here.
 */
using CommandProcessorComponent.Services;
using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using System;

namespace CommandProcessorComponent.CommandHandlers
{
    public class CancelDeliveryHandler : IPluginCommandHandler
    {
        private readonly DeliveryOrderService deliveryOrderService;

        public CancelDeliveryHandler(DeliveryOrderService deliveryOrderService)
        {
            this.deliveryOrderService = deliveryOrderService ?? throw new ArgumentNullException(nameof(deliveryOrderService));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var cmd = CreateCommand(serializedCommandWithArguments);

            var commandResult = new CommandResult(nameof(CancelNewDelivery));

            // The scoped operation service is passed instead of an edit session, so this handler
            // neither reuses nor submits the shared edit session.
            deliveryOrderService.CancelNewDelivery(ctx.ScopedOperationService, cmd.OrderId.Value);

            commandResult.Ok();

            return commandResult;
        }

        /// <summary>
        /// Tokens: [1] integer cooking place type and [2] order id; any further tokens are ignored.
        /// </summary>
        private static CancelNewDelivery CreateCommand(string command)
        {
            var array = command.Split(' ');
            var cookingPlaceType = int.Parse(array[1]);
            var orderId = OrderId.CreateFromCommandArgument(array[2]);

            return new CancelNewDelivery(cookingPlaceType, orderId);
        }
    }
}
