/*
 * Cancels the bill of an order only if the order currently has the bill status, and reports
 * whether it did. The order and the cashier credentials are fetched before the try block, so
 * failures there propagate. An exception from CancelBill becomes an error result with its message.
 */
using System;
using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices;
using NLog;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace CommandProcessorComponent.CommandHandlers
{
    public class TryCancelBillHandler : IPluginCommandHandler
    {
        private readonly CashierService cashierService;
        private readonly ILogger logger;
        
        public TryCancelBillHandler(CashierService cashierService, ILogger logger)
        {
            this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var command = CreateCommand(serializedCommandWithArguments);
            var commandResult = new CommandResult(nameof(TryCancelBill));
            var order = ctx.ScopedOperationService.GetOrderById(command.OrderId.Value);
            var cashier = this.cashierService.GetRegisteredCashierCredentials();

            try
            {
                if (order.Status == OrderStatus.Bill)
                {
                    logger.Debug("Trying to cancel bill.");
                    ctx.ScopedOperationService.CancelBill(order, cashier);
                    logger.Debug("Bill cancelled.");
                    // bool.ToString gives "True" or "False", so the payload is capitalised. An
                    // order in any other status is not an error, just "False".
                    commandResult.Ok(true.ToString());
                }
                else
                {
                    commandResult.Ok(false.ToString());
                }
            }
            catch (Exception e)
            {
                // Cancellation failures are logged as warnings, not errors.
                logger.Warn(e);
                commandResult.Error(e.Message);
            }

            return commandResult;
        }

        private static TryCancelBill CreateCommand(string command)
        {
            var args = command.Split(' ');

            var orderNumber = int.Parse(args[1]);
            // The order number in args[1] must still parse as an int, although Handle locates the
            // order only by the id from args[2].
            var orderId = OrderId.CreateFromCommandArgument(args[2]);

            return new TryCancelBill(orderNumber, orderId);
        }
    }
}
