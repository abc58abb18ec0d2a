/*
 * Searches one day's past orders using the storno search parameters parsed from the raw command
 * text. The selected date becomes a midnight-to-23:59:59 window, and paid orders in that window
 * are fetched from PluginContext, mapped to DTOs, filtered by cash register and sum range, and
 * sorted newest first. The reply is the XML list, or the literal "false" when nothing matches.
 */
using System;
using System.Linq;
using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common.Dto.OrderHistory;
using InterComponentServices.Interfaces;
using NLog;
using Brarovo.Front.Api;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace CommandProcessorComponent.CommandHandlers
{
    public class GetPastOrdersByParamsHandler : IPluginCommandHandler
    {
        private readonly IPastOrderMapper pastOrderMapper;
        private readonly ILogger logger;

        public GetPastOrdersByParamsHandler(IPastOrderMapper pastOrderMapper, ILogger logger)
        {
            this.pastOrderMapper = pastOrderMapper ?? throw new ArgumentNullException(nameof(pastOrderMapper));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var searchParams = new StornoOrderSearchParams(serializedCommandWithArguments);

            var command = new GetPastOrdersByParams
            {
                SearchParams = searchParams
            };

            var result = new CommandResult(nameof(GetPastOrdersByParams));
            try
            {
                // Only the date part of StornoSelectedDate is used. A selected time of 14:30 still
                // gives a window from 00:00:00 to 23:59:59 of that same day.
                DateTime beginTime = new DateTime(
                    command.SearchParams.StornoSelectedDate.Year,
                    command.SearchParams.StornoSelectedDate.Month,
                    command.SearchParams.StornoSelectedDate.Day, 0, 0, 0);
                DateTime endTime = new DateTime(
                    command.SearchParams.StornoSelectedDate.Year,
                    command.SearchParams.StornoSelectedDate.Month,
                    command.SearchParams.StornoSelectedDate.Day, 23, 59, 59);
                // Orders without payments are dropped before mapping, so the count logged below
                // already excludes them.
                var pastOrders = PluginContext.Operations
                    .GetPastOrders(to: endTime, from: beginTime)
                    .Where(o => o.Payments.Any())
                    .ToList();

                if (pastOrders.Count > 0)
                {
                    logger.Info("Found {0} past orders for period {1} - {2}", pastOrders.Count, beginTime, endTime);

                    // Sum bounds are inclusive: with min 100 and max 500, totals of exactly 100 or
                    // 500 pass. Only orders from the selected cash register remain, ordered by
                    // newest CloseTime first.
                    var mappedOrders = pastOrderMapper.MapToDto(pastOrders)
                        .Where(x => x.CashRegisterNumber == command.SearchParams.StornoSelectedCashRegisterNum)
                        .Where(x => x.ResultSum >= command.SearchParams.StornoOrderMinSum)
                        .Where(x => x.ResultSum <= command.SearchParams.StornoOrderMaxSum)
                        .OrderByDescending(x => x.CloseTime)
                        .ToList();

                    // When filtering removes everything, callers receive the string "false" rather
                    // than an empty XML list. This is the same value sent when no paid orders
                    // exist.
                    result.Ok(mappedOrders.Count == 0
                        ? "false"
                        : XmlSerializerHelper.Serialize(mappedOrders));

                    logger.Info("{0} remained past orders after filtration", mappedOrders.Count.ToString());
                }
                else
                {
                    logger.Warn("Past order is not found");
                    result.Ok("false");
                }
            }
            catch (Exception exc)
            {
                logger.Error(exc);
                result.Error(@"PluginContext - GetPastOrders exception", false);
            }

            return result;
        }
    }
}
