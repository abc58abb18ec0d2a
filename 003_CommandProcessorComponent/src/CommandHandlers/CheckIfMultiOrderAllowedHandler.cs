/*
 * Answers whether another order may be added to a group. The parent order id is parsed from the
 * command string, the orders whose GroupOrderId equals it are counted, and the answer goes back as
 * text in the result payload.
 */
using System;
using System.Globalization;
using System.Linq;
using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using Brarovo.Front.Api.Data.Orders;

namespace CommandProcessorComponent.CommandHandlers
{
	/// <summary>
	/// Обработчик команды "CheckIfMultiOrderAllowed"
	/// </summary>
	public class CheckIfMultiOrderAllowedHandler : IPluginCommandHandler
	{
		#region Implementation of IPluginCommandHandler

		/// <summary>
		/// Обработчик команды "CheckIfMultiOrderAllowed".
		/// </summary>
		public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
		{
			var command = CreateCommand(serializedCommandWithArguments);

			var result = new CommandResult("CheckIfMultiOrderAllowed");

			// Allowed only while fewer than 19 orders share the parent: with 18 grouped orders the
			// answer is "True", with 19 it is "False". The invariant culture keeps the payload in
			// that fixed form.
			var isAllowed = (ctx.ScopedOperationService.GetOrders(false, true)
								 .Count(x => x.GroupOrderId == command.ParentOrderId) < 19)
								 .ToString(CultureInfo.InvariantCulture);

			result.Ok(isAllowed);

			return result;
		}

		#endregion

		/// <summary>
		/// Метод, инициализирующий экземпляр команды.
		/// </summary>
		/// <param name="command">Строка команды.</param>
		public static CheckIfMultiOrderAllowed CreateCommand(string command)
		{
			var commandParts = command.Split(' ');
			// A malformed id argument does not throw here, because the TryParse result is ignored
			// and the default Guid is used.
			Guid.TryParse(commandParts[1], out var orderId);
			return new CheckIfMultiOrderAllowed(orderId);
		}
	}
}
