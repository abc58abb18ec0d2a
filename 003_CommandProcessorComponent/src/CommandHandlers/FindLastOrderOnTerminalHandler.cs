/*
 * Finds the most recent order created on this terminal and returns it serialized to XML. It works
 * only for configurations with a cash register. Otherwise, or when no order matches, it logs and
 * returns an error result.
 */
using System;
using System.Linq;
using CommandProcessorComponent.Interfaces;
using Entities.Models;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentContracts.Dto.Order;
using InterComponentServices;
using NLog;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace CommandProcessorComponent.CommandHandlers
{
    public class FindLastOrderOnTerminalHandler : IPluginCommandHandler
    {
        private readonly CashConfiguration cashConfiguration;
        private readonly ILogger log;
        private readonly OrderMapService orderMapService;

        public FindLastOrderOnTerminalHandler(
            ILogger log,
            CashConfiguration cashConfiguration,
            OrderMapService orderMapService)
        {
            this.cashConfiguration = cashConfiguration ?? throw new ArgumentNullException(nameof(cashConfiguration));
            this.orderMapService = orderMapService ?? throw new ArgumentNullException(nameof(orderMapService));
            this.log = log ?? throw new ArgumentNullException(nameof(log));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var result = new CommandResult("FindLastOrderOnTerminal");

            if (cashConfiguration.IsConfigWithCashRegister)
            {
                // An order matches when its creator-terminal external data equals the configured
                // terminal id as text, so TerminalId 7 matches "7". LastOrDefault takes the last
                // match in the sequence GetOrders returns, so which order counts as last follows
                // that sequence.
                var lastOrder = ctx.ScopedOperationService.GetOrders(true, false)
                                   .LastOrDefault(
                                       ax => ax.TryGetOrderExternalDataByKey(Entities.Constants.CreaterTerminalIdKey) ==
                                             cashConfiguration.TerminalId.ToString());

                if (lastOrder != null)
                {
                    // The matched entity is converted to the DTO that gets serialized into the
                    // result.
                    var orderDto = orderMapService.Create(lastOrder);

                    result.Ok(XmlSerializerHelper.Serialize(orderDto));
                }
                else
                {
                    // A missing order is logged as a warning, while an unsupported configuration
                    // below is logged as an error.
                    const string errorMessage = "Could not found last order on terminal.";

                    log.Warn(errorMessage);
                    result.Error(errorMessage, false);
                }
            }
            else
            {
                const string errorMessage = "Can not found order for cash configuration without cash register.";

                log.Error(errorMessage);
                result.Error(errorMessage, false);
            }

            return result;
        }
    }
}
