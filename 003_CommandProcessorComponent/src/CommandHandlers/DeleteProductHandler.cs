/*
 * Deletes one product line from an order by handing the order id, item id, the context's
 * applied-discounts state and its removed-items list to OrderProductItemService. The handler never
 * creates or submits an edit session itself. It passes ctx.GlobalEditSession as is, so the edit
 * lands in whatever session the caller shares and is submitted by that caller.
 */
using System;
using CommandProcessorComponent.Interfaces;
using CommandProcessorComponent.Services;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace CommandProcessorComponent.CommandHandlers
{
    public class DeleteProductHandler : IPluginCommandHandler
    {
        private readonly AppliedDiscountsContextFactory appliedDiscountsContextFactory;
        private readonly OrderProductItemService orderProductItemService;

        public DeleteProductHandler(
            OrderProductItemService orderProductItemService,
            AppliedDiscountsContextFactory appliedDiscountsContextFactory)
        {
            this.orderProductItemService = orderProductItemService ?? throw new ArgumentNullException(nameof(orderProductItemService));
            this.appliedDiscountsContextFactory = appliedDiscountsContextFactory ?? throw new ArgumentNullException(nameof(appliedDiscountsContextFactory));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var command = CreateCommand(serializedCommandWithArguments);

            var result = new CommandResult("DeleteProduct");

            var order = ctx.ScopedOperationService.GetOrderById(command.OrderId.Value);

            // The discounts context is built once per context from the loaded order and reused by
            // later delete commands on the same ctx.
            if (ctx.AppliedDiscountsContext == null)
            {
                ctx.AppliedDiscountsContext = appliedDiscountsContextFactory.CreateInstance(order);
            }

            // Unlike the printed-item handler, no fallback session is created here, and no
            // credentials are fetched.
            orderProductItemService.DeleteProduct(ctx.GlobalEditSession, command.OrderId, command.OrderItemId, ctx.AppliedDiscountsContext, ctx.RemovedItemsList);

            result.Ok();

            return result;
        }

        private static DeleteProduct CreateCommand(string command)
        {
            // The layout matches the printed-item command: station id at token 1, order id at
            // token 2, item id at token 4, with token 3 unused.
            var parts = command.Split(' ');

            var stationId = int.Parse(parts[1]);
            var orderId = OrderId.CreateFromCommandArgument(parts[2]);
            var orderItemId = OrderItemId.CreateFromCommandArgument(parts[4]);

            return new DeleteProduct(stationId, orderId, orderItemId);
        }
    }
}
