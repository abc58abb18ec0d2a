/*
 * Finds recent past orders by number for a receipt copy and returns them as XML, or the string
 * "false" when nothing usable is found. The search covers today plus the days before it set by
 * ReceiptCopyPeriodInDays. It matches the number exactly or, when the optional flag is set,
 * partially. Results are mapped to DTOs, filtered to those with payments and items, and sorted
 * newest first. Exceptions during the search are logged and reported as one generic error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices;
using InterComponentServices.Interfaces;
using NLog;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Dto.OrderHistory;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace CommandProcessorComponent.CommandHandlers
{
	public class PrintChequeFindOrdersByOrderNumHandler : IPluginCommandHandler
	{
		private readonly Settings settings;
		private readonly IPastOrderMapper pastOrderMapper;
		private readonly ILogger logger;

		public PrintChequeFindOrdersByOrderNumHandler(Settings settings, IPastOrderMapper pastOrderMapper, ILogger logger)
		{
			this.settings = settings;
			this.pastOrderMapper = pastOrderMapper ?? throw new ArgumentNullException(nameof(pastOrderMapper));
			this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
		}

		public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
		{
			var command = CreateCommand(serializedCommandWithArguments);
			var result = new CommandResult("PrintChequeFindOrdersByOrderNum");

			try
			{
				// Zero is accepted only for partial search; an exact search for order 0 or a
				// non-numeric number returns an error result.
				if (int.TryParse(command.OrderNumber, out var orderNum) && (orderNum != 0 || command.SearchByPartialNumber))
				{
					// A period of N days covers today and the N-1 days before it, so a value of 1
					// searches only today.
					var daysCount = settings.Common.ReceiptCopyPeriodInDays - 1;
					// Example: with ReceiptCopyPeriodInDays = 3, daysCount is 2 and from is
					// midnight two days ago. Only orders closed at or after that moment are
					// searched.
					DateTime? from = DateTime.Now.Date.AddDays(-daysCount);

					IReadOnlyCollection<Brarovo.Front.Api.Data.Orders.PastOrder> pastOrders;

					if (command.SearchByPartialNumber)
					{
						pastOrders = ctx.ScopedOperationService.FindPastOrdersByPartialOrderNumber(command.OrderNumber, minCloseTime: from, logger: logger);
					}
					else
					{
						pastOrders = ctx.ScopedOperationService.FindPastOrdersByOrderNumber(orderNum, minCloseTime: from);
					}

					// A null or empty lookup result is answered with Ok("false"), not with an
					// error.
					if (pastOrders != null && pastOrders.Count > 0)
					{
						logger.Info("Found {@PastOrdersCount} past orders with number {@OrderNumber}", pastOrders.Count, orderNum);

						// Orders without any payment or without any item are dropped after
						// mapping, so the count logged below can be smaller than the count found.
						var pastOrdersList = pastOrderMapper
							.MapToDto(pastOrders)
							.Where(x => x.Payments.Any())
							.Where(x => x.Items.Any())
							.OrderByDescending(x => x.CloseTime)
							.ToList();

						result.Ok(XmlSerializerHelper.Serialize(pastOrdersList));
						// When filtering left nothing, "false" is passed instead of an empty
						// serialized list.
						result.Ok(pastOrdersList.Count == 0 ? "false" : XmlSerializerHelper.Serialize(pastOrdersList));

						logger.Info("{@RemainingCount} remained past orders after filtration", pastOrdersList.Count);
					}
					else
					{
						logger.Warn("Past order is not found");
						result.Ok("false");
					}
				}
				else
				{
					logger.Warn("Order number - int tryparse failed");
					result.Error("Invalid order number argument");
				}
			}
			catch (Exception e)
			{
				// Parsing in CreateCommand runs before the try block, so a command missing its
				// number token throws to the caller rather than landing here.
				logger.Error(e);
				result.Error("PluginContext - GetPastOrders exception");
			}

			return result;
		}

		private static PrintChequeFindOrdersByOrderNum CreateCommand(string serializedCommandWithArguments)
		{
			var commandList = serializedCommandWithArguments.Split(' ');
			// The third token is optional; only a value bool.TryParse reads as true, such as
			// "true" or "True", enables partial search. A missing or unreadable token means an
			// exact search. The number stays a string so partial searches receive it as typed.
			var isSearchByPartialNumber = commandList.Length > 2 && bool.TryParse(commandList[2], out var isParsed) && isParsed;

			return new PrintChequeFindOrdersByOrderNum
			{
				OrderNumber = commandList[1],
				SearchByPartialNumber = isSearchByPartialNumber
			};
		}
	}
}
