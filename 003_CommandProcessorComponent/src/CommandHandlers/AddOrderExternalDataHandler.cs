/*
 * Stores a key/value pair on an order without overwriting. An empty or whitespace value under the
 * key is filled in, an equal value is accepted with no write, and a different value is logged and
 * returned as an error. The write is submitted only when no outer session is open and the session
 * has changes.
 */
using System;
using CommandProcessorComponent.Interfaces;
using CommandProcessorComponent.Services;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices;
using Newtonsoft.Json;
using NLog;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Editors;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace CommandProcessorComponent.CommandHandlers
{
	public class AddOrderExternalDataHandler : IPluginCommandHandler
	{
		private readonly CashierService cashierService;
		private readonly ILogger log;

		public AddOrderExternalDataHandler(ILogger log, CashierService cashierService)
		{
			this.log = log ?? throw new ArgumentNullException(nameof(log));
			this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
		}

		public CommandResult Handle(
			CommandExecutionContext ctx,
			string serializedCommandWithArguments)
		{
			var command = CreateCommand(serializedCommandWithArguments);

			var commandResult = new CommandResult(nameof(AddOrderExternalData));

			var editSession = ctx.GlobalEditSession ?? ctx.ScopedOperationService.CreateEditSession();
			var order = ctx.ScopedOperationService.GetOrderById(command.OrderId.Value);
			var externalData = order.TryGetOrderExternalDataByKey(command.Key);
			// A key that holds only whitespace counts as free, so the value is added rather than
			// treated as a conflict.
			if (string.IsNullOrWhiteSpace(externalData))
			{
				editSession.AddOrderExternalData(command.Key, new ExternalDataItem(command.Value, command.IsPublic), order);
				if (!ctx.SessionOpened && editSession.HasChanges)
				{
					ctx.ScopedOperationService.SubmitChanges(editSession, cashierService.GetRegisteredCashierCredentials());
				}

				commandResult.Ok();
			}
			else if (externalData == command.Value)
			{
				// When the same value is already stored, the command succeeds without touching the
				// session, so repeating it changes nothing.
				commandResult.Ok();
			}
			else
			{
				// The stored value is kept, and the message names both the key and that value.
				var message =
					$"External data by key: {command.Key} contains data: {externalData}";
				log.Error(message);
				commandResult.Error(message);
			}

			return commandResult;
		}

		private static AddOrderExternalData CreateCommand(string command)
		{
			// Key and value are single tokens, so neither can contain a space. Token 5 must parse
			// as a bool, such as "True" or "false", or FormatException is thrown.
			var split = command.Split(' ');
			var index = int.Parse(split[1]);
			var orderId = OrderId.CreateFromCommandArgument(split[2]);
			var key = split[3];
			var value = split[4];
			var isPublic = bool.Parse(split[5]);
			return new AddOrderExternalData(index, orderId, key, value, isPublic);
		}
	}
}
