/*
 * Registers a cashier by badge number. The badge is the second token of the command text, and the
 * cashier list is synchronized before the user is looked up by that badge. On a match the cashier
 * service registers the user, and the result carries the registered user's name.
 */
using System;
using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices;

namespace CommandProcessorComponent.CommandHandlers
{
    public class RegisterCashierHandler : IPluginCommandHandler
    {
        private readonly CashierService cashierService;

        public RegisterCashierHandler(CashierService cashierService)
        {
            this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
        }
        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var command = CreateCommand(serializedCommandWithArguments);
            var result = new CommandResult(nameof(RegisterCashier));

            // Synchronization runs before the lookup on every call, so the search below works on
            // the list as it stands after this step.
            cashierService.SynchronizeCashiers();
            var user = cashierService.FindUserByBadgeNumber(command.UserBadgeNumber);

            if (user != null)
            {
                var registeredUser = cashierService.RegisterCashier(user);

                result.Ok(registeredUser.Name);
            }
            else
            {
                // An unknown badge is reported as an error result, not as an exception.
                result.Error("Cashier not found.");
            }

            return result;
        }

        private static RegisterCashier CreateCommand(string serializedCommandWithArguments)
        {
            // Only token 1 is read; any further tokens are ignored, and a command without a second
            // token throws IndexOutOfRangeException.
            return new RegisterCashier(serializedCommandWithArguments.Split(' ')[1]);
        }
    }
}
