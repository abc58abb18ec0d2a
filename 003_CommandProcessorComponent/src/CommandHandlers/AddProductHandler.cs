/*
 * Adds a product line to an order through OrderProductItemService and submits it when no outer
 * session is open and there are changes. The service receives the whole batch of commands, this
 * command's position in it, and the shared list of created products, which other handlers use to
 * resolve items by id. Credentials are the manager's or the registered cashier's, chosen by the
 * command's flag.
 */
using System;
using CommandProcessorComponent.Interfaces;
using CommandProcessorComponent.Services;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices;
using Newtonsoft.Json;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace CommandProcessorComponent.CommandHandlers
{
	public class AddProductHandler : IPluginCommandHandler
	{
		private readonly CashierService cashierService;
		private readonly OrderProductItemService orderProductItemService;

		public AddProductHandler(
			CashierService cashierService,
			OrderProductItemService orderProductItemService)
		{
			this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
			this.orderProductItemService = orderProductItemService ?? throw new ArgumentNullException(nameof(orderProductItemService));
		}

		public CommandResult Handle(
			CommandExecutionContext ctx,
			string serializedCommandWithArguments)
		{
			var command = CreateCommand(serializedCommandWithArguments);

			var commandResult = new CommandResult(nameof(AddProduct));

			var credentials = command.AsManager
				? ManagerCredentialsWorker.GetManagerCredentials()
				: cashierService.GetRegisteredCashierCredentials();

			var editor = ctx.GlobalEditSession ?? ctx.ScopedOperationService.CreateEditSession();
			// IndexOf returns the first equal entry, so two identical command strings in one batch
			// both get the position of the first.
			var currentCommandNumber = ctx.Commands.IndexOf(serializedCommandWithArguments);

			orderProductItemService.AddProduct(
				editor,
				command.OrderNumber,
				command.OrderId,
				command.ProductCode,
				command.NewProductItemId,
				command.Amount,
				command.Comment,
				currentCommandNumber,
				ctx.Commands,
				ctx.CreatedProductsList,
				command.Size);

			if (!ctx.SessionOpened && editor.HasChanges)
			{
				ctx.ScopedOperationService.SubmitChanges(editor, credentials);
			}

			commandResult.Ok();
			return commandResult;
		}

		public static AddProduct CreateCommand(string command)
		{
			// Tokens are 1 index, 2 order id, 3 id for the new item, 4 product code, 5 integer
			// quantity, 6 comment as a single token, 7 manager flag and 8 optional size code. With
			// exactly eight tokens the size code is the empty string.
			var split = command.Split(' ');
			var index = int.Parse(split[1]);
			var orderId = OrderId.CreateFromCommandArgument(split[2]);
			var orderItemId = OrderItemId.CreateFromCommandArgument(split[3]);
			var productCode = split[4];
			var quantity = int.Parse(split[5]);
			var commentItem = split[6];
			var asManager = bool.Parse(split[7]);
			var sizeCode = split.Length > 8 ? split[8] : string.Empty;

			return new AddProduct(index, orderId, productCode, orderItemId, quantity, commentItem, asManager, sizeCode);
		}
	}
}
