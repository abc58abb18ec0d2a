/*
 * Parses a command that attaches a locator number to an order, adds it through LocatorService, and
 * submits it with the registered cashier's credentials when no outer session is open. The global
 * edit session is reused only when ctx.SessionOpened is also true, and the submit runs without
 * checking HasChanges.
 */
using System;
using CommandProcessorComponent.Interfaces;
using CommandProcessorComponent.Services;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices;
using Brarovo.Front.Api;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace CommandProcessorComponent.CommandHandlers
{
	public class AddLocatorHandler : IPluginCommandHandler
	{
		private readonly CashierService cashierService;
		private readonly LocatorService locatorService;

		public AddLocatorHandler(LocatorService locatorService, CashierService cashierService)
		{
			this.locatorService = locatorService ?? throw new ArgumentNullException(nameof(locatorService));
			this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
		}

		public CommandResult Handle(
			CommandExecutionContext ctx,
			string serializedCommandWithArguments)
		{
			var command = CreateCommand(serializedCommandWithArguments);
			var commandResult = new CommandResult(nameof(AddLocator));

			// A global session left on the context while SessionOpened is false is ignored, so the
			// change goes into a new session that is submitted at once.
			var editSession = ctx.SessionOpened && ctx.GlobalEditSession != null
				? ctx.GlobalEditSession
				: ctx.ScopedOperationService.CreateEditSession();

			locatorService.AddLocator(
				editSession,
				command.LocatorNumber,
				command.OrderId.Value);

			if (!ctx.SessionOpened)
			{
				ctx.ScopedOperationService.SubmitChanges(editSession, cashierService.GetRegisteredCashierCredentials());
			}

			commandResult.Ok();

			return commandResult;
		}

		public static AddLocator CreateCommand(string command)
		{
			// Tokens are 1 command index, 2 order id and 3 integer locator number; a third token
			// of 12 gives locator number 12.
			var split = command.Split(' ');
			var commandId = int.Parse(split[1]);
			var orderId = OrderId.CreateFromCommandArgument(split[2]);
			var locatorNumber = int.Parse(split[3]);
			return new AddLocator(commandId, orderId, locatorNumber);
		}
	}
}
