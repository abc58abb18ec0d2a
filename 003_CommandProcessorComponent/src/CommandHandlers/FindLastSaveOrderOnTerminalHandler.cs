/*
 * Returns the most recently saved order created on this terminal, as XML. Saving is supported only
 * for the three cash types without a cash register. For any other type the handler logs an error
 * and returns it in the result. When no saved order matches, it logs a warning and returns an
 * error result.
 */
using System;
using System.Linq;
using CommandProcessorComponent.Interfaces;
using Entities.Enums;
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
    public class FindLastSaveOrderOnTerminalHandler : IPluginCommandHandler
    {
        private readonly CashConfiguration cashConfiguration;
        private readonly ILogger log;
        private readonly OrderMapService orderMapService;
        /// <summary>
        /// Saved orders come from this read-only service, not from ctx.ScopedOperationService.
        /// </summary>
        private readonly OrderServiceReadonlyMethods orderService;

        public FindLastSaveOrderOnTerminalHandler(
            ILogger log,
            CashConfiguration cashConfiguration,
            OrderServiceReadonlyMethods orderService,
            OrderMapService orderMapService)
        {
            this.log = log ?? throw new ArgumentNullException(nameof(log));
            this.cashConfiguration = cashConfiguration ?? throw new ArgumentNullException(nameof(cashConfiguration));
            this.orderService = orderService ?? throw new ArgumentNullException(nameof(orderService));
            this.orderMapService = orderMapService ?? throw new ArgumentNullException(nameof(orderMapService));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var result = new CommandResult("FindLastSaveOrderOnTerminal");

            switch (cashConfiguration.CashType)
            {
                case CashTypes.DT_WithoutCashRegister:
                case CashTypes.Counter_WithoutCashRegister:
                case CashTypes.WUW_WithoutCashRegister:
                    // Saved orders are kept when their creator-terminal external data equals the
                    // terminal id as text. They are then sorted by the save-time external data
                    // string, and the last one after sorting is taken. The sort compares strings,
                    // not parsed times, so the chosen order is the one whose save-time text sorts
                    // highest.
                    var lastOrder = orderService.GetSavedOrders()
                        .Where(ax =>
                            ax.TryGetOrderExternalDataByKey(Entities.Constants.CreaterTerminalIdKey) == cashConfiguration.TerminalId.ToString())
                        .OrderBy(ax => ax.TryGetOrderExternalDataByKey(Entities.Constants.SaveTimeKey))
                        .LastOrDefault();

                    if (lastOrder != null)
                    {
                        var orderDto = orderMapService.Create(lastOrder);

                        result.Ok(XmlSerializerHelper.Serialize(orderDto));
                    }
                    else
                    {
                        const string errorMessage = "Could not found last saved order for this terminal.";

                        log.Warn(errorMessage);

                        result.Error(errorMessage, false);
                    }

                    break;
                default:
                    // The G format writes the enum member's name into the message.
                    var message =
                        $"The terminal type: {cashConfiguration.CashType:G} does not support saving orders.";

                    log.Error(message);

                    result.Error(message, false);

                    break;
            }

            return result;
        }
    }
}
