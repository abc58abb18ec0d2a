/*
 * Finds one day's past orders for printing, filtered by cash register and an inclusive sum range.
 * The parameters come from the raw command text, and the selected date becomes a
 * midnight-to-23:59:59 window. Orders from PluginContext are mapped to DTOs, filtered, and
 * returned newest first as XML, or as the literal "false" when none remain.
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
    public class GetPastOrdersForPrintByParamsHandler : IPluginCommandHandler
    {
        private readonly IPastOrderMapper pastOrderMapper;
        private readonly ILogger logger;

        public GetPastOrdersForPrintByParamsHandler(IPastOrderMapper pastOrderMapper, ILogger logger)
        {
            this.pastOrderMapper = pastOrderMapper ?? throw new ArgumentNullException(nameof(pastOrderMapper));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var searchParams = new PrintOrderSearchParams(serializedCommandWithArguments);

            var command = new GetPastOrdersByParamsForPrint
            {
                SearchParams = searchParams
            };

            var result = new CommandResult(nameof(GetPastOrdersByParamsForPrint));
            try
            {
                // The time of day in SelectedDate is discarded; only its year, month and day build
                // the window.
                DateTime beginTime = new DateTime(
                    command.SearchParams.SelectedDate.Year,
                    command.SearchParams.SelectedDate.Month,
                    command.SearchParams.SelectedDate.Day, 0, 0, 0);
                DateTime endTime = new DateTime(
                    command.SearchParams.SelectedDate.Year,
                    command.SearchParams.SelectedDate.Month,
                    command.SearchParams.SelectedDate.Day, 23, 59, 59);
                var pastOrders = PluginContext.Operations.GetPastOrders(to: endTime, from: beginTime);

                // The platform result is checked for null and is not pre-filtered by payments, so
                // the count logged here includes orders without payments.
                if (pastOrders != null && pastOrders.Count > 0)
                {
                    logger.Info("Found {@PastOrdersCount} past orders for period {@BeginDate} - {@EndDate}",
                        pastOrders.Count, beginTime, endTime);

                    // Filtering runs on the mapped DTOs. An order must have at least one item and
                    // one payment, belong to SelectedCashRegisterNum, and have a ResultSum between
                    // OrderMinSum and OrderMaxSum inclusive; for example, a min of 0 and a max of
                    // 1000 keep an order totalling 1000.
                    var mappedOrders = pastOrderMapper.MapToDto(pastOrders)
                        .Where(x => x.Items.Any())
                        .Where(x => x.Payments.Any())
                        .Where(x => x.CashRegisterNumber == command.SearchParams.SelectedCashRegisterNum)
                        .Where(x => x.ResultSum >= command.SearchParams.OrderMinSum)
                        .Where(x => x.ResultSum <= command.SearchParams.OrderMaxSum)
                        .OrderByDescending(x => x.CloseTime)
                        .ToList();

                    // An empty filtered list is sent as the string "false", the same reply used
                    // when the platform returns no orders.
                    result.Ok(mappedOrders.Count == 0
                        ? "false"
                        : XmlSerializerHelper.Serialize(mappedOrders));

                    logger.Info("{@RemainingCount} remained past orders after filtration", mappedOrders.Count);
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
