/*
 * Force-closes an order in three steps: it tags the order with an external data flag, asks
 * OrderStorageManager to delete the active order, then reloads the order and logs it. Writing the
 * flag is best effort; a failure is logged as a warning and the deletion still runs. Exceptions
 * from parsing, loading or deleting are not caught here. When the handler completes, the result is
 * marked Ok.
 */
using System;
using CommandProcessorComponent.Interfaces;
using CommandProcessorComponent.Services;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentContracts.Dto.Order;
using InterComponentServices;
using NLog;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Extensions;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace CommandProcessorComponent.CommandHandlers
{
    public class ForceCloseOrderHandler : IPluginCommandHandler
    {
        private readonly CashierService cashierService;
        /// <summary>
        /// Unlike the injected services, the logger is obtained from NLog for this class.
        /// </summary>
        private readonly ILogger logger = LogManager.GetCurrentClassLogger();
        private readonly OrderMapService orderMapService;
        private readonly OrderStorageManager orderStorageManager;

        public ForceCloseOrderHandler(
            CashierService cashierService,
            OrderStorageManager orderStorageManager,
            OrderMapService orderMapService)
        {
            this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
            this.orderStorageManager = orderStorageManager ?? throw new ArgumentNullException(nameof(orderStorageManager));
            this.orderMapService = orderMapService ?? throw new ArgumentNullException(nameof(orderMapService));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var result = new CommandResult("ForceCloseOrder");

            var forceCloseOrderCommand =
                CreateCommand(serializedCommandWithArguments);

            var order = ctx.ScopedOperationService.GetOrderById(forceCloseOrderCommand.OrderId.Value);

            ICredentials cashierCredentials = cashierService.GetRegisteredCashierCredentials();

            // true.ToString() gives "True", so that string is the stored flag value.
            var orderForceFinishedFlag = new ExternalDataItem(true.ToString(), true);

            try
            {
                // The flag is written directly with the cashier's credentials rather than through
                // an edit session, so it does not wait for an outer session.
                ctx.ScopedOperationService.AddOrderExternalData(
                    "IsOrderForceFinishedFlag",
                    orderForceFinishedFlag,
                    order,
                    cashierCredentials);
            }
            catch (Exception e)
            {
                logger.Warn(
                    "Force close order: unable to write external data to order {@OrderNumber} with id: {@OrderId}",
                    order.Number, order.Id);
                logger.Warn(e);
            }

            // TryDeleteActiveOrder takes no order argument; it acts on whatever the storage
            // manager currently holds as active.
            orderStorageManager.TryDeleteActiveOrder();

            // The order is reloaded after the deletion so that the logged order and DTO reflect
            // its state at that point.
            order = ctx.ScopedOperationService.GetOrderById(forceCloseOrderCommand.OrderId.Value);

            // The DTO is built only for the debug log below and is not returned in the result.
            var orderDto = orderMapService.Create(order);

            logger.Warn(
                "Was force closed order: {@OrderNumber} with id: {@OrderId}!",
                order.Number,
                order.Id);

            logger.Debug(
                "Our order dto: {@OrderDto}. Iiko IOrder: {@IOrder}",
                orderDto,
                order);

            result.Ok();

            return result;
        }

        private static ForceCloseOrder CreateCommand(string serializedCommandWithArguments)
        {
            var parts = serializedCommandWithArguments.Split(' ');
            
            var stationId = int.Parse(parts[1]);
            var orderId = OrderId.CreateFromCommandArgument(parts[2]);

            return new ForceCloseOrder(stationId, orderId);
        }
    }
}
