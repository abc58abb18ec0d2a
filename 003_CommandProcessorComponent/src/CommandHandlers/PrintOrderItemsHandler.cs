/*
 * Prints selected items of an order and returns the updated order as XML. The command text names
 * the order, the item ids and whether to act with manager credentials. Each id is matched against
 * the order's items, and the matching items are sent to printing as cooking items. The order is
 * then read again and mapped to a DTO, so the caller sees its state after printing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommandProcessorComponent.Interfaces;
using Entities.Exceptions;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentContracts.Dto.Order;
using InterComponentServices;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace CommandProcessorComponent.CommandHandlers
{
    public class PrintOrderItemsHandler : IPluginCommandHandler
    {
        private readonly CashierService cashierService;
        private readonly OrderMapService orderMapService;

        public PrintOrderItemsHandler(CashierService cashierService, OrderMapService orderMapService)
        {
            this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
            this.orderMapService = orderMapService ?? throw new ArgumentNullException(nameof(orderMapService));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var command = CreateCommand(serializedCommandWithArguments);

            var result = new CommandResult(nameof(PrintOrderItems));
            var order = ctx.ScopedOperationService.GetOrderById(command.OrderId.Value);

            // The parsed flag chooses between manager credentials and the registered cashier's
            // credentials for the print operation.
            var cashier = command.AsManager ? ManagerCredentialsWorker.GetManagerCredentials() : cashierService.GetRegisteredCashierCredentials();

            var orderCookingItems = new List<IOrderCookingItem>();
            foreach (var orderItemId in command.OrderItems)
            {
                // SingleOrDefault gives null when no item has this id, which is turned into
                // OrderItemNotFoundException below. It throws InvalidOperationException if two
                // items share the id. Any miss aborts the whole command before anything is
                // printed.
                var orderItem = order.Items.SingleOrDefault(item => item.Id == orderItemId.Value);
                if (orderItem == null)
                    throw new OrderItemNotFoundException(orderItemId);
                // The cast throws InvalidCastException for an order item that does not implement
                // IOrderCookingItem.
                orderCookingItems.Add((IOrderCookingItem)orderItem);
            }
            ctx.ScopedOperationService.PrintOrderItems(order, orderCookingItems, cashier);

            // The order is fetched again after printing instead of reusing the earlier object, so
            // the returned XML reflects the order as it is after the print call.
            var editedOrder = ctx.ScopedOperationService.GetOrderById(command.OrderId.Value);
            var orderDto = orderMapService.Create(editedOrder);

            var serializedData = XmlSerializerHelper.Serialize(orderDto);

            result.Ok(serializedData);

            return result;
        }

        private static PrintOrderItems CreateCommand(string command)
        {
            var parameters = command.Split(' ');
            var chequeNumber = int.Parse(parameters[1]);
            var incomingOrderId = OrderId.CreateFromCommandArgument(parameters[2]);
            // Token 3 is skipped. Token 4 is a comma-separated id list, so "a,b" gives two
            // OrderItemId values. Token 5 must parse as a bool ("true" or "false", any case), or
            // bool.Parse throws FormatException.
            var incomingOrderItemIds = parameters[4].Split(',').Select(OrderItemId.CreateFromCommandArgument).ToList();
            var incomingAsManager = bool.Parse(parameters[5]);
            return new PrintOrderItems(chequeNumber, incomingOrderId, incomingOrderItemIds, incomingAsManager);
        }
    }
}
