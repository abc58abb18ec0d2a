/*
 * Logs the current cashier out, first deleting hung orders when the handler was constructed with
 * deleteHungOrders set. The reply is always Ok and the command arguments are ignored.
 */
using System;

using CommandProcessorComponent.Interfaces;
using CommandProcessorComponent.Services;

using InterComponentContracts.Dto;
using InterComponentContracts.Commands;
using InterComponentServices;

namespace CommandProcessorComponent.CommandHandlers
{
    /// <summary>
    ///     Разлогиниться
    /// </summary>
    public class UnregisterCashierHandler : IPluginCommandHandler
    {
        private readonly CashierService cashierService;
        /// <summary>
        /// Fixed at construction, so the clean-up choice is the same for every call.
        /// </summary>
        private readonly bool deleteHungOrders;
        private readonly HungOrdersService hungOrdersService;

        public UnregisterCashierHandler(
            CashierService cashierService,
            bool deleteHungOrders,
            HungOrdersService hungOrdersService)
        {
            this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
            this.deleteHungOrders = deleteHungOrders;
            this.hungOrdersService = hungOrdersService ?? throw new ArgumentNullException(nameof(hungOrdersService));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var commandResult = new CommandResult(nameof(UnregisterCashier));

            if (deleteHungOrders)
            {
                // Runs before UnregisterCashier because it uses the registered cashier's
                // credentials. Its outcome is not checked and does not change the reply.
                hungOrdersService.TryDeleteHungOrders(ctx.ScopedOperationService, cashierService.GetRegisteredCashierCredentials());
            }

            cashierService.UnregisterCashier();
            commandResult.Ok();
            return commandResult;
        }
    }
}
