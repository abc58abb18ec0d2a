/*
 * Pays a delivery order named in a space-separated command by passing its ID and a delivery
 * operator name to the delivery order service. Parsing and payment errors are not caught, so they
 * propagate to the caller instead of producing an error result.
 */
using System;
using CommandProcessorComponent.Interfaces;
using CommandProcessorComponent.Services;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace CommandProcessorComponent.CommandHandlers
{
	/// <summary>
	/// Хэндлер команды оплаты заказа на доставку
	/// </summary>
	public class PayDeliveryOrderHandler : IPluginCommandHandler
	{
		private readonly DeliveryOrderService deliveryOrderService;

		public PayDeliveryOrderHandler(DeliveryOrderService deliveryOrderService)
		{
			this.deliveryOrderService = deliveryOrderService ?? throw new ArgumentNullException(nameof(deliveryOrderService));
		}

		public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
		{
			var arguments = CreateCommand(serializedCommandWithArguments);
			var result = new CommandResult("PayDeliveryOrder");

			deliveryOrderService.PayDeliveryOrder(
				ctx.ScopedOperationService,
				arguments.OrderId.Value,
				arguments.DeliveryOperatorName);

			result.Ok();

			return result;
		}

		/// <summary>
		/// Format: PayDeliveryOrder commandNum orderId operatorName. Only the fourth token is taken
		/// as the operator name, so a name containing spaces keeps only its first word. Fewer than
		/// four tokens throws.
		/// </summary>
		private static PayDeliveryOrder CreateCommand(string command)
		{
			var commandList = command.Split(' ');
			// The command number must be an integer or int.Parse throws before any payment is
			// attempted.
			var orderNumber = int.Parse(commandList[1]);
			var orderId = OrderId.CreateFromCommandArgument(commandList[2]);
			var deliveryOperatorName = commandList[3];

			return new PayDeliveryOrder(orderNumber, orderId, deliveryOperatorName);
		}
	}
}
