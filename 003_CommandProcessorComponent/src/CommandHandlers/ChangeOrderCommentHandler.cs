/*
 * Changes an order's comment by loading the order and editing it directly in an edit session. The
 * session is submitted with cashier credentials whenever no shared session is open.
 */
using System;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using Brarovo.Front.Api;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using InterComponentServices;
using CommandProcessorComponent.Interfaces;
using System.Linq;

namespace CommandProcessorComponent.CommandHandlers
{
    public class ChangeOrderCommentHandler : IPluginCommandHandler
    {
        private readonly CashierService cashierService;

        public ChangeOrderCommentHandler(CashierService cashierService)
        {
            this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var cmd = CreateCommand(serializedCommandWithArguments);

            var commandResult = new CommandResult(nameof(ChangeOrderComment));

            // The order is read through the global PluginContext.Operations, not the context's
            // scoped operation service that supplies the session.
            var order = PluginContext.Operations.GetOrderById(cmd.OrderId.Value);

            var editSession = ctx.GlobalEditSession ?? ctx.ScopedOperationService.CreateEditSession();

            editSession.ChangeOrderComment(cmd.NewComment, order);

            if (!ctx.SessionOpened)
            {
                ctx.ScopedOperationService.SubmitChanges(editSession, cashierService.GetRegisteredCashierCredentials());
            }

            commandResult.Ok();

            return commandResult;
        }

        private static ChangeOrderComment CreateCommand(string command)
        {
            var args = command.Split(' ');
            var cookingPlaceType = int.Parse(args[1]);
            var orderId = OrderId.CreateFromCommandArgument(args[2]);
            // Tokens from index 3 onward are rejoined with single spaces, so runs of spaces
            // survive as empty tokens. A command with no comment text yields an empty comment
            // instead of an exception.
            var newComment = string.Join(" ", args.Skip(3));
            return new ChangeOrderComment(cookingPlaceType, orderId, newComment);
        }
    }
}
