/*
 * Unregisters the current cashier as a command. If the flag set at construction is on, it first
 * tries to delete hung orders, passing the context's scoped operation service and the registered
 * cashier's credentials. It then unregisters the cashier and returns an Ok result named
 * "UnregistereCashier".
 */
using System;
using InterComponentContracts.Dto;
using InterComponentServices;
using CommandProcessorComponent.Interfaces;
using CommandProcessorComponent.Contracts;
using CommandProcessorComponent.Exceptions;
using CommandProcessorComponent.Services;

namespace CommandProcessorComponent.CommandHandlers
{
    public class UnregistereCashierHandler : IPluginCommandHandler
    {
        private readonly CashierService cashierService;
        /// <summary>
        /// Fixed at construction, so every Handle call on this instance either always or never
        /// tries the cleanup.
        /// </summary>
        private readonly bool deleteHungOrders;
        private readonly HungOrdersService hungOrdersService;
        
        public UnregistereCashierHandler(
            CashierService cashierService, bool deleteHungOrders,
            HungOrdersService hungOrdersService)
        {
            this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
            this.deleteHungOrders = deleteHungOrders;
            this.hungOrdersService = hungOrdersService ?? throw new ArgumentNullException(nameof(hungOrdersService));
        }
        
        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var commandResult = new CommandResult("UnregistereCashier");
            if (deleteHungOrders)
            {
                // Credentials are read here, before the unregister call below.
                hungOrdersService.TryDeleteHungOrders(ctx.ScopedOperationService, cashierService.GetRegisteredCashierCredentials());
            }
            cashierService.UnregistereCashier();
            // Reached only if neither call above throws, since there is no catch.
            commandResult.Ok();
            return commandResult;
        }    
    }
}
