/*
 * Sends order item ids tied to a QR code to AdvService and maps its result to Ok or to Error with
 * the service's message. If any id is Guid.Empty the call is made with no ids at all, otherwise
 * every parsed id is sent.
 */
using System;
using System.Linq;
using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using Integration.AdvPlugin;

namespace CommandProcessorComponent.CommandHandlers
{
	public class AddPromoProductsHandler : IPluginCommandHandler
	{
		private readonly AdvService advService;

		public AddPromoProductsHandler(AdvService advService)
		{
			this.advService = advService ?? throw new ArgumentNullException(nameof(advService));
		}

		public CommandResult Handle(
			CommandExecutionContext ctx,
			string serializedCommandWithArguments)
		{
			var command = CreateCommand(serializedCommandWithArguments);
			var commandResult = new CommandResult(nameof(AddPromoProducts));
			var order = ctx.ScopedOperationService.GetOrderById(command.OrderId.Value);
			var hasEmpty = false; //Хак
			// The loop stops at the first empty id, so one Guid.Empty among three ids sends an
			// empty array and not the other two.
			for (var i = 0; !hasEmpty && i < command.OrderItemIds.Count; i++)
			{
				hasEmpty = command.OrderItemIds[i].Value.Equals(Guid.Empty);
			}

			if (hasEmpty)
			{
				var result = advService.AddItems(order.Id, command.QrCode, Array.Empty<Guid>());
				if (result.Result)
				{
					commandResult.Ok();
				}
				else
				{
					commandResult.Error(result.ErrorMessage);
				}
			}
			else if (command.OrderItemIds.Count > 0)
			{
				var result = advService.AddItems(order.Id, command.QrCode,
					command.OrderItemIds.Select(x => x.Value).ToArray());
				if (result.Result)
				{
					commandResult.Ok();
				}
				else
				{
					commandResult.Error(result.ErrorMessage);
				}
			}
			else
			{
				commandResult.Ok();
			}

			return commandResult;
		}

		private static AddPromoProducts CreateCommand(string command)
		{
			// Tokens are 1 index, 2 order id, 3 QR code and 5 comma-separated order item ids, and
			// token 4 is not read.
			var split = command.Split(' ');
			var index = int.Parse(split[1]);
			var orderId = Brarovo.Front.Api.TordeNo.Common.ValueObjects.OrderId.CreateFromCommandArgument(split[2]);
			var qrCode = split[3];
			var orderItemIds = split[5].Split(',').Select(Brarovo.Front.Api.TordeNo.Common.ValueObjects.OrderItemId.CreateFromCommandArgument).ToList();
			return new AddPromoProducts(index, orderId, orderItemIds, qrCode);
		}
	}
}
