/*
 * Deletes one printed item from an order through OrderProductItemService. The handler passes in
 * the context's applied-discounts state and removed-items list, so several commands handled with
 * one context share them. The discounts context is built from the order on first use and kept on
 * ctx. Changes go into the shared edit session when there is one; otherwise a new session is
 * submitted with the cashier's credentials, but only if it actually holds changes.
 */
using System;
using CommandProcessorComponent.Interfaces;
using CommandProcessorComponent.Services;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace CommandProcessorComponent.CommandHandlers
{
    public class DeletePrintedOrderItemsHandler : IPluginCommandHandler
    {
        private readonly AppliedDiscountsContextFactory appliedDiscountsContextFactory;
        private readonly CashierService cashierService;
        private readonly OrderProductItemService orderProductItemService;

        public DeletePrintedOrderItemsHandler(
            CashierService cashierService,
            OrderProductItemService orderProductItemService,
            AppliedDiscountsContextFactory appliedDiscountsContextFactory)
        {
            this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
            this.orderProductItemService = orderProductItemService ?? throw new ArgumentNullException(nameof(orderProductItemService));
            this.appliedDiscountsContextFactory = appliedDiscountsContextFactory ?? throw new ArgumentNullException(nameof(appliedDiscountsContextFactory));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var command = CreateCommand(serializedCommandWithArguments);

            var order = ctx.ScopedOperationService.GetOrderById(command.OrderId.Value);

            // The discounts context is created lazily and stored on the context, so later commands
            // handled with the same ctx reuse this instance instead of rebuilding it.
            if (ctx.AppliedDiscountsContext == null)
            {
                ctx.AppliedDiscountsContext = appliedDiscountsContextFactory.CreateInstance(order);
            }

            var result = new CommandResult("DeletePrintedOrderItems");

            var editSession = ctx.GlobalEditSession ?? ctx.ScopedOperationService.CreateEditSession();

            // The service receives ctx.RemovedItemsList itself, so whatever it records there stays
            // visible to later steps that use the same context.
            orderProductItemService.DeletePrintedOrderItem(editSession, command.OrderId, command.OrderItemId, ctx.AppliedDiscountsContext, ctx.RemovedItemsList);

            // HasChanges keeps an empty session from being submitted when the service made no
            // edits.
            if (!ctx.SessionOpened && editSession.HasChanges)
            {
                ctx.ScopedOperationService.SubmitChanges(editSession, cashierService.GetRegisteredCashierCredentials());
            }

            result.Ok();

            return result;
        }

        private static DeletePrintedOrderItems CreateCommand(string command)
        {
            // The item id is read from token 4, and token 3 is skipped. For "X 2 <orderId>
            // <skipped> <itemId>", the station is 2.
            var parts = command.Split(' ');

            var stationId = int.Parse(parts[1]);
            var orderId = OrderId.CreateFromCommandArgument(parts[2]);
            var orderItemId = OrderItemId.CreateFromCommandArgument(parts[4]);

            return new DeletePrintedOrderItems(stationId, orderId, orderItemId);
        }
    }
}
