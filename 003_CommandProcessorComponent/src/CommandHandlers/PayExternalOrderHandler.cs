/*
 * Closes an order by payment only when it already carries an external or externally processed
 * payment. The order is loaded by the ID from the command and paid with forced close and the
 * registered cashier's credentials. Orders with no such payment get an error result instead.
 * Exceptions from loading or paying are not caught.
 */
using System;
using System.Linq;
using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices;
using NLog;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace CommandProcessorComponent.CommandHandlers
{
	/// <summary>
	/// Хэндлер команды провести платеж внешнего заказа
	/// </summary>
	public class PayExternalOrderHandler : IPluginCommandHandler
	{
		private readonly CashierService cashierService;
		private readonly ILogger logger;

		public PayExternalOrderHandler(
			CashierService cashierService,
			ILogger logger)
		{
			this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
			this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
		}

		public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
		{
			var arguments = CreateCommand(serializedCommandWithArguments);
			var result = new CommandResult("PayExternalOrder");

			var order = ctx.ScopedOperationService.GetOrderById(arguments.OrderId.Value);

			// A single payment flagged as external or processed externally is enough; an order
			// with no payments at all fails this check.
			var hasExternalPayments = order.Payments.Any(x => x.IsExternal || x.IsProcessedExternally);
			if (hasExternalPayments)
			{
				logger.Info("Try pay external processed order.");
				// forceClose is true and no additional cheque info is passed; the payment uses the
				// credentials of the cashier registered at this moment.
				ctx.ScopedOperationService.PayOrder(
					order: order,
					forceClose: true,
					credentials: cashierService.GetRegisteredCashierCredentials(),
					chequeAdditionalInfo: null);

				result.Ok();
			}
			else
			{
				logger.Warn("This order not external or processed");
				result.Error("Данный заказ не является внешним.");
			}

			return result;
		}

		private static PayExternalOrder CreateCommand(string command)
		{
			// Format: PayExternalOrder commandNum orderId; tokens after the third are ignored, and
			// a non-numeric command number throws.
			var commandList = command.Split(' ');
			var orderNumber = int.Parse(commandList[1]);
			var orderId = commandList[2];

			return new PayExternalOrder(orderNumber, OrderId.CreateFromCommandArgument(orderId));
		}
	}
}
