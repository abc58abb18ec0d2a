/*
 * Replaces a combo in an order with a new size and new step choices. The handler parses the
 * command, applies the change through OrderComboService, and records any created products in the
 * context's CreatedProductsList. Changes are submitted with cashier credentials only when no
 * shared session is marked open and the session actually changed.
 */
using CommandProcessorComponent.Services;
using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using System;
using System.Linq;

namespace CommandProcessorComponent.CommandHandlers
{
    public class ChangeComboHandler : IPluginCommandHandler
    {
        private readonly CashierService cashierService;
        private readonly OrderComboService orderComboService;

        public ChangeComboHandler(CashierService cashierService, OrderComboService orderComboService)
        {
            this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
            this.orderComboService = orderComboService ?? throw new ArgumentNullException(nameof(orderComboService));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var cmd = CreateCommand(serializedCommandWithArguments);

            var commandResult = new CommandResult(nameof(ChangeCombo));

            // Any non-null GlobalEditSession is reused, even when SessionOpened is false. In that
            // case the check below submits the global session from this handler.
            var editSession = ctx.GlobalEditSession ?? ctx.ScopedOperationService.CreateEditSession();

            var cashierCredentials = cashierService.GetRegisteredCashierCredentials();

            // The context's CreatedProductsList is handed to the service so that products created
            // here stay visible to later commands in the same context.
            orderComboService.ChangeCombo(
                editSession,
                cmd.OrderId,
                cmd.OrderComboId,
                cmd.ComboSize,
                cmd.ComboStepArgs,
                ctx.CreatedProductsList);

            if (!ctx.SessionOpened && editSession.HasChanges)
            {
                ctx.ScopedOperationService.SubmitChanges(editSession, cashierCredentials);
            }

            commandResult.Ok();

            return commandResult;
        }

        /// <summary>
        /// Tokens: [4] combo id, [5] new size name, [6] step arguments separated by semicolons.
        /// "a;b" yields two step arguments, and no token may contain a space because of the plain
        /// split.
        /// </summary>
        private static ChangeCombo CreateCommand(string command)
        {
            var args = command.Split(' ');
            var cookingPlaceType = int.Parse(args[1]);
            var orderId = OrderId.CreateFromCommandArgument(args[2]);
            var comboOrderItemId = OrderComboId.CreateFromCommandArgument(args[4]);
            var newComboSizeName = args[5];
            var comboStepArgsList =
                args[6].Split(';').Select(ChangeComboStepArgument.CreateFromCommandArgument).ToList();

            return new ChangeCombo(cookingPlaceType, orderId, comboOrderItemId, newComboSizeName, comboStepArgsList);
        }
    }
}
