using CommandProcessorComponent.Interfaces;
using CommandProcessorComponent.Services;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using Brarovo.Front.Api;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using System;
using Entities.Exceptions;

namespace CommandProcessorComponent.CommandHandlers
{
	/// <summary>
	/// Обработчик команды "DeleteLastOrder".
	/// </summary>
	public class DeleteLastOrderHandler : IPluginCommandHandler
	{
		#region Data / Properties

		private readonly OrderService orderService;

		#endregion


		#region Constructor

		/// <summary>
		/// Создает новый экземпляр <see cref="DeleteLastOrderHandler"/>.
		/// </summary>
		/// <param name="orderService">Сервис по работе заказами</param>
		/// <exception cref="ArgumentNullException">
		/// Аргумент <paramref name="orderService"/> имеет пустую ссылку.
		/// </exception>
		public DeleteLastOrderHandler(OrderService orderService)
		{
			#region Argument checks

			if(orderService == null)
				throw new ArgumentNullException(nameof(orderService));

			#endregion

			this.orderService = orderService;
		}

		#endregion


		#region Implementation of IPluginCommandHandler

		/// <summary>
		/// Обработчик команды "DeleteLastOrder".
		/// </summary>
		/// <param name="ctx">Контекст с необходимыми данными для обработки команды.</param>
		/// <param name="serializedCommandWithArguments">Десериализованная строка команды вместе с аргументами.</param>
		/// <returns>Возвращает результат с кодом команды, который был передан в запросе и сообщением об исполнении.</returns>
		public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
		{
			// Parsing runs first, so malformed input throws before any deletion.
			var command = CreateCommand(serializedCommandWithArguments);

			var result = new CommandResult("DeleteLastOrder");

			try
			{
				// Deletion goes through the scoped service directly, with no edit session and no
				// submit in this handler.
				orderService.DeleteOrder(ctx.ScopedOperationService, command.OrderId.Value);
				result.Ok();
			}
			catch ( BusinessValidationException ex )
			{
				// A business exception meant for the UI becomes an error result. One not meant for
				// the UI is swallowed, and the result is returned with neither Ok nor Error set.
				// Other exceptions propagate.
				if (ex.IsNeedToShowInUi)
					result.Error(ex.Message, false);
			}

			return result;
		}

		/// <summary>
		/// Метод, инициализирующий экземпляр команды.
		/// </summary>
		/// <param name="command">Строка команды.</param>
		private static DeleteLastOrder CreateCommand(string command)
		{
			var commandParts = command.Split(' ');
			var num = int.Parse(commandParts[1]);
			// Token layout is 1 the order number and 2 the order id.
			var arg1 = OrderId.CreateFromCommandArgument(commandParts[2]);
			return new DeleteLastOrder(num, arg1);
		}

		#endregion
	}
}
