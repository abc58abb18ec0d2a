/*
 * Parses a space-separated command, adds a group modifier to an order item through
 * OrderItemModifierService, and saves the change only when no outer edit session is open. The
 * context's global edit session is reused when present, otherwise a new one is made. Items created
 * by earlier commands in the batch are reached through ctx.CreatedProductsList. The credentials
 * are the manager's or the registered cashier's, chosen by the command's last flag.
 */
using System;
using CommandProcessorComponent.Interfaces;
using CommandProcessorComponent.Services;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Editors;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace CommandProcessorComponent.CommandHandlers
{
	public class AddGroupModifierHandler : IPluginCommandHandler
	{
		private readonly CashierService cashierService;
		private readonly OrderItemModifierService orderItemModifierService;

		public AddGroupModifierHandler(
			CashierService cashierService,
			OrderItemModifierService orderItemModifierService)
		{
			this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
			this.orderItemModifierService = orderItemModifierService ?? throw new ArgumentNullException(nameof(orderItemModifierService));
		}

		public CommandResult Handle(
			CommandExecutionContext ctx,
			string serializedCommandWithArguments)
		{
			var command = CreateCommand(serializedCommandWithArguments);

			var commandResult = new CommandResult(nameof(AddGroupModifier));

			// Reusing the global session lets this change join the changes of other commands in
			// the same batch instead of being saved on its own.
			var editSession = ctx?.GlobalEditSession ?? ctx.ScopedOperationService.CreateEditSession();

			orderItemModifierService.AddGroupModifier(
				editSession,
				command.OrderId,
				command.OrderItemId,
				ctx.CreatedProductsList,
				command.ModifierNumber,
				command.NewAmount);

			// Credentials are resolved before the submit check, so they are fetched even when
			// nothing is submitted.
			var credentials = command.AsManager
				? ManagerCredentialsWorker.GetManagerCredentials()
				: cashierService.GetRegisteredCashierCredentials();

			// While ctx.SessionOpened is true the change stays in the shared session for a later
			// submit, and a session without changes is never submitted.
			if (!ctx.SessionOpened && editSession.HasChanges)
			{
				ctx.ScopedOperationService.SubmitChanges(editSession, credentials);
			}

			commandResult.Ok();

			return commandResult;
		}

		private static AddGroupModifier CreateCommand(string command)
		{
			// Tokens by position are 1 index, 2 order id, 4 order item id, 5 code, 6 integer
			// quantity and 7 manager flag, and token 3 is not read. Fewer than eight tokens throws
			// IndexOutOfRangeException, and a bad number or flag throws FormatException.
			var split = command.Split(' ');
			var index = int.Parse(split[1]);
			var orderId = OrderId.CreateFromCommandArgument(split[2]);
			var orderItemId = OrderItemId.CreateFromCommandArgument(split[4]);
			var productCode = split[5];
			var quantity = int.Parse(split[6]);
			var asManager = bool.Parse(split[7]);
			return new AddGroupModifier(index, orderId, orderItemId, productCode, quantity, asManager);
		}
	}
}
