/*
 * Prints a report, identified by the first argument of the command text, through the printer
 * service. It uses the cash register of the host terminal's first point of sale to fetch the
 * report markup. When there is no point of sale, or it has no cash register, nothing is printed
 * and an error result is returned.
 */
using System;
using System.Linq;
using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices;
using Brarovo.Front.Api.Data.Device;
using Brarovo.Front.Api.Data.Organization;

namespace CommandProcessorComponent.CommandHandlers
{
    public class PrintReportHandler : IPluginCommandHandler
    {
        private readonly PrinterService printerService;

        public PrintReportHandler(PrinterService printerService)
        {
            this.printerService = printerService ?? throw new ArgumentNullException(nameof(printerService));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var args = serializedCommandWithArguments.Split(' ');
            string reportId = args[1];

            var result = new CommandResult("PrintReport");

            var posArray = ctx.ScopedOperationService.GetHostTerminalPointsOfSale();
            // With an empty point-of-sale list, FirstOrDefault gives null and the null-conditional
            // yields a null register, which sends the flow to the error branch.
            var cashRegister = posArray.FirstOrDefault()?.CashRegister;

            if (cashRegister != null)
            {
                var markup = ctx.ScopedOperationService.GetReportMarkupById(reportId, cashRegister);
                // The markup is passed to the printer service unchanged; the result is Ok as soon
                // as this call returns.
                printerService.Print(markup);
                result.Ok();
            }
            else
            {
                result.Error("Не удалось распечатать отчёт");
            }

            return result;
        }
    }
}
