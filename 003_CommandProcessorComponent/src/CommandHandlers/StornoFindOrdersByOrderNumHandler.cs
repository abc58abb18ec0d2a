/*
 * Looks up recently closed orders by number and returns them as XML. Handle parses the raw command
 * through CreateCommand and checks the number. It then runs an exact or partial search through the
 * scoped operation service, limited to a date window taken from settings, and keeps only orders
 * that have both payments and items. The orders are mapped to DTOs and serialized newest first. A
 * miss gives an Ok result carrying "false"; a bad number or any exception gives an error result.
 */
using System;
using System.Linq;

using CommandProcessorComponent.Interfaces;

using InterComponentContracts.Commands;
using InterComponentContracts.Dto;

using InterComponentServices;
using InterComponentServices.Interfaces;
using NLog;
using Brarovo.Front.Api;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Dto.OrderHistory;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace CommandProcessorComponent.CommandHandlers
{
    /// <summary>
    ///     Запрашивает список заказов в истории по номеру
    /// </summary>
    public class StornoFindOrdersByOrderNumHandler : IPluginCommandHandler
    {
        private readonly Settings settings;
        private readonly IPastOrderMapper pastOrderMapper;
        private readonly ILogger logger;

        public StornoFindOrdersByOrderNumHandler(
            Settings settings,
            IPastOrderMapper pastOrderMapper,
            ILogger logger)
        {
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.pastOrderMapper = pastOrderMapper ?? throw new ArgumentNullException(nameof(pastOrderMapper));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            // CreateCommand runs outside the try block, so a command string with fewer than three
            // space-separated tokens throws out of Handle instead of becoming an error result.
            var command = CreateCommand(serializedCommandWithArguments);
            var result = new CommandResult(nameof(StornoFindOrdersByOrderNum));

            try
            {
                int orderNumberInt;
                // A zero number is accepted only for partial search. "0" with partial search
                // continues, while "0" for exact search, or a non-numeric value such as "12a",
                // ends in the invalid-argument error.
                if (int.TryParse(command.OrderNumber, out orderNumberInt) && (orderNumberInt != 0 || command.SearchByPartialNumber))
                {
                    // The window counts today as one of the MaxStornoDays: with MaxStornoDays = 3,
                    // fromDate is now minus 2 days.
                    var maxStornoDaysCount = settings.Common.MaxStornoDays - 1;
                    var fromDate = DateTime.Now.AddDays(-1 * maxStornoDaysCount);

                    // Partial search receives the original string, so leading zeros survive there
                    // ("007"), while exact search and the log below use the parsed int 7.
                    var ordersList = command.SearchByPartialNumber
                        ? ctx.ScopedOperationService.FindPastOrdersByPartialOrderNumber(command.OrderNumber, fromDate, null, logger)
                            .Where(x => x.Payments.Count > 0 && x.Items.Count > 0).ToList()
                        : ctx.ScopedOperationService.FindPastOrdersByOrderNumber(orderNumberInt, fromDate, null)
                            .Where(x => x.Payments.Count > 0 && x.Items.Count > 0).ToList();

                    if (ordersList.Count > 0)
                    {
                        logger.Info("Found {@PastOrdersCount} past orders with number {@OrderNumber}", ordersList.Count,
                            orderNumberInt);

                        PastOrderDto[] mappedPastOrdersArray = pastOrderMapper.MapToDto(ordersList).OrderByDescending(x => x.CloseTime).ToArray();

                        // If the mapper returns no entries, the reply is the same "false" as when
                        // nothing was found.
                        result.Ok(mappedPastOrdersArray.Length == 0
                            ? "false"
                            : XmlSerializerHelper.Serialize(mappedPastOrdersArray));

                        logger.Info("{@RemainingCount} remained past orders after filtration", mappedPastOrdersArray.Length);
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
                logger.Error(e);
                result.Error("PluginContext - GetPastOrders exception");
            }

            return result;
        }

        private static StornoFindOrdersByOrderNum CreateCommand(string command)
        {
            var args = command.Split(' ');
            // A third token that is not a boolean, such as "yes", means exact search rather than
            // failing.
            var isParsed = bool.TryParse(args[2], out var isSearchByPartialNumber);
            return new StornoFindOrdersByOrderNum(args[1], isParsed && isSearchByPartialNumber);
        }
    }
}
