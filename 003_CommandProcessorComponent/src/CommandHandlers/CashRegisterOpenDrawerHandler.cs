/*
 * Opens the cash drawer of the first point of sale on the host terminal, using manager
 * credentials. It reports an error when no cash register can be found.
 */
using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices;
using Brarovo.Front.Api;
using System.Linq;

namespace CommandProcessorComponent.CommandHandlers
{
    public class CashRegisterOpenDrawerHandler : IPluginCommandHandler
    {
        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var commandResult = new CommandResult("CashRegisterOpenDrawer");

            // FirstOrDefault together with ?. turns both "no point of sale" and "point of sale
            // without a register" into null, and both take the error branch.
            var cashRegister = ctx.ScopedOperationService.GetHostTerminalPointsOfSale().FirstOrDefault()?.CashRegister;
            if (cashRegister != null)
            {
                ctx.ScopedOperationService.CashRegisterOpenDrawer(cashRegister, true, ManagerCredentialsWorker.GetManagerCredentials());
                commandResult.Ok();
            }
            else
            {
                commandResult.Error("Не удалось получить объект кассы.");
            }

            return commandResult;
        }
    }
}
