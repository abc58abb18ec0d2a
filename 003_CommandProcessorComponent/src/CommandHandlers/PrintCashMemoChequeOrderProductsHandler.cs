/*
 * Reprints a cash memo cheque for a closed order identified by its number and close time. The
 * command is split on '|' and must carry a positive order number. Past orders with that number are
 * then searched for one whose close time matches the given date to the second. The match is
 * printed with the registered cashier's credentials. Failures during lookup or printing are logged
 * and returned as an error result.
 */
using System;
using System.Globalization;
using System.Linq;
using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices;
using NLog;

namespace CommandProcessorComponent.CommandHandlers
{
	public class PrintCashMemoChequeOrderProductsHandler : IPluginCommandHandler
	{
		private readonly CashierService cashierService;
		private readonly ILogger logger;

		public PrintCashMemoChequeOrderProductsHandler(CashierService cashierService, ILogger logger)
		{
			this.cashierService = cashierService;
			this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
		}

		public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
		{
			var command = CreateCommand(serializedCommandWithArguments);
			var result = new CommandResult("PrintCashMemoChequeOrderProducts");

			// A zero or negative order number is rejected here; a non-numeric one already threw
			// during parsing, outside the try block.
			if (command.OrderNumber > 0)
			{
				try
				{
					var pastOrders = ctx.ScopedOperationService.FindPastOrdersByOrderNumber(command.OrderNumber).ToList();
					// Milliseconds are subtracted from both sides because the command date has
					// second precision. Example: a close time of 12:00:05.734 becomes 12:00:05.000
					// and matches a command date of 12:00:05.
					var order = pastOrders
						.FirstOrDefault(x => x.CloseTime.AddMilliseconds(x.CloseTime.Millisecond * -1) == command.Date.AddMilliseconds(command.Date.Millisecond * -1));

					// FirstOrDefault yields null when no close time matches, and that null is
					// passed on to the print call as is.
					ctx.ScopedOperationService.PrintCashMemoCheque(order, null, cashierService.GetRegisteredCashierCredentials());
					result.Ok("True");
				}
				catch (Exception e)
				{
					logger.Error(e);
					result.Error(e.Message, false);
				}
			}
			else
			{
				logger.Warn("PrintCashMemoChequeOrderProducts parse fail");
				result.Error("Invalid command argument");
			}
			return result;
		}

		private static PrintCashMemoChequeOrderProducts CreateCommand(string serializedCommandWithArguments)
		{
			// '|' is the separator because the date argument itself contains a space. Expected
			// form: name|orderNumber|dd/MM/yyyy HH:mm:ss. A date in any other layout makes
			// ParseExact throw.
			var commandList = serializedCommandWithArguments.Split('|');

			var date = DateTime.ParseExact(commandList[2], "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None);

			return new PrintCashMemoChequeOrderProducts
			{
				OrderNumber = int.Parse(commandList[1]),
				Date =  date
			};
		}
	}
}
