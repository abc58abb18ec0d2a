/*
 * Changes the quantity of one combo in an order. The handler parses order id, combo id and amount
 * from the command, applies the change through OrderComboService in an edit session, and commits
 * that session only when it created the session itself. When a component has opened a shared
 * session, the change stays in that session for its owner to submit later.
 */
using CommandProcessorComponent.Services;
using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using System;

namespace CommandProcessorComponent.CommandHandlers
{
    public class ChangeComboAmountHandler : IPluginCommandHandler
    {
        private readonly CashierService cashierService;
        private readonly OrderComboService orderComboService;

        public ChangeComboAmountHandler(CashierService cashierService, OrderComboService orderComboService)
        {
            this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
            this.orderComboService = orderComboService ?? throw new ArgumentNullException(nameof(orderComboService));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var cmd = CreateCommand(serializedCommandWithArguments);

            var commandResult = new CommandResult(nameof(ChangeComboAmount));

            // The shared session is used only when the flag is set and the session exists. A
            // non-null GlobalEditSession with SessionOpened false still gets a fresh session here,
            // unlike handlers that use ??.
            var editSession = ctx.SessionOpened && ctx.GlobalEditSession != null
                ? ctx.GlobalEditSession // using session opened from component
                : ctx.ScopedOperationService.CreateEditSession(); // creating new session for single command only

            // Credentials are fetched before the change is applied, even when nothing ends up
            // being submitted.
            var cashierCredentials = cashierService.GetRegisteredCashierCredentials();

            orderComboService.ChangeComboAmount(
                editSession,
                cmd.OrderId,
                cmd.OrderComboId,
                cmd.Amount);

            // Submitting only a private session that has changes means a no-op amount change does
            // not call SubmitChanges.
            if (!ctx.SessionOpened && editSession.HasChanges)
            {
                ctx.ScopedOperationService.SubmitChanges(editSession, cashierCredentials);
            }

            commandResult.Ok();

            return commandResult;
        }

        /// <summary>
        /// Tokens: [1] cooking place type, [2] order id, [3] skipped, [4] combo id, [5] amount. For
        /// "ChangeComboAmount 1 &lt;order&gt; x &lt;combo&gt; 3" the amount is 3.
        /// </summary>
        private static ChangeComboAmount CreateCommand(string command)
        {
            var args = command.Split(' ');
            var cookingPlaceType = int.Parse(args[1]);
            var orderId = OrderId.CreateFromCommandArgument(args[2]);
            var orderComboItemId = OrderComboId.CreateFromCommandArgument(args[4]);
            var amount = int.Parse(args[5]);

            return new ChangeComboAmount(cookingPlaceType, orderId, orderComboItemId, amount);
        }
    }
}
