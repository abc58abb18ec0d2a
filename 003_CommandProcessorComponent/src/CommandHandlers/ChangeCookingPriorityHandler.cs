/*
 * Sets an order's cooking priority, a custom number plus a top-priority flag, through OrderService
 * inside an edit session. The session is submitted with cashier credentials only when no shared
 * session is open and something changed.
 */
using System;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using CommandProcessorComponent.Services;
using InterComponentServices;
using CommandProcessorComponent.Interfaces;

namespace CommandProcessorComponent.CommandHandlers
{
    public class ChangeCookingPriorityHandler : IPluginCommandHandler
    {
        private readonly CashierService cashierService;
        private readonly OrderService orderService;

        public ChangeCookingPriorityHandler(CashierService cashierService, OrderService orderService)
        {
            this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
            this.orderService = orderService ?? throw new ArgumentNullException(nameof(orderService));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var cmd = CreateCommand(serializedCommandWithArguments);

            var commandResult = new CommandResult(nameof(ChangeCookingPriority));

            var editSession = ctx.GlobalEditSession ?? ctx.ScopedOperationService.CreateEditSession();

            orderService.ChangeCookingPriority(editSession, cmd.OrderId.Value, cmd.CustomPriority, cmd.IsTopPriority);

            // The result is marked Ok before the submit. If SubmitChanges throws, the exception
            // escapes and this result is never returned.
            commandResult.Ok();

            if (!ctx.SessionOpened && editSession.HasChanges)
            {
                ctx.ScopedOperationService.SubmitChanges(editSession, cashierService.GetRegisteredCashierCredentials());
            }

            return commandResult;
        }

        /// <summary>
        /// Tokens: [3] integer custom priority, [4] boolean. bool.Parse accepts "true" or "false"
        /// in any letter case and throws FormatException for "1" or "yes".
        /// </summary>
        private static ChangeCookingPriority CreateCommand(string command)
        {
            var args = command.Split(' ');
            var cookingPlaceType = int.Parse(args[1]);
            var orderId = OrderId.CreateFromCommandArgument(args[2]);
            var customPriority = int.Parse(args[3]);
            var isTopPriority = bool.Parse(args[4]);
            return new ChangeCookingPriority(cookingPlaceType, orderId, customPriority, isTopPriority);
        }
    }
}
