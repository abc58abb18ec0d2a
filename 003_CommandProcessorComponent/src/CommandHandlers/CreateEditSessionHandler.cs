using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Editors;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using System;
using InterComponentContracts;

namespace CommandProcessorComponent.CommandHandlers
{
	/// <summary>
	/// Обработчик команды "CreateEditSession".
	/// </summary>
	public class CreateEditSessionHandler : IPluginCommandHandler
	{
		/// <summary>
		/// Метод, инициализирующий экземпляр команды.
		/// </summary>
		/// <param name="serializedCommandWithArguments">Десериализованная строка команды вместе с аргументами.</param>
		/// <returns>Экземпляр <see cref="CreateEditSession"/></returns>
		private static CreateEditSession CreateCommand(string serializedCommandWithArguments)
		{
			// Token layout is 1 the order number and 2 the order id.
			var commandParts = serializedCommandWithArguments.Split(' ');
			var num = int.Parse(commandParts[1]);
			var orderId = OrderId.CreateFromCommandArgument(commandParts[2]);
			return new CreateEditSession(num, orderId);
		}

		#region Implementation of IPluginCommandHandler

		/// <summary>
		/// Обработчик команды "CreateEditSession".
		/// </summary>
		/// <param name="ctx">Контекст с необходимыми данными для обработки команды.</param>
		/// <param name="serializedCommandWithArguments">Десериализованная строка команды вместе с аргументами.</param>
		/// <returns>Возвращает результат с кодом команды, который был передан в запросе и сообщением об исполнении.</returns>
		public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
		{
			var command = CreateCommand(serializedCommandWithArguments);

			var result = new CommandResult("CreateEditSession");

			// No edit session is created here. The order id and number are only recorded in the
			// context.
			ctx.SetOrderData(command.OrderId, command.OrderNumber);

			result.Ok();
			return result;
		}

		#endregion
	}
}
