using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Editors;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using System;
using System.Linq;
using CommandProcessorComponent.Services;
using Entities.Exceptions;
using InterComponentServices;
using InterComponentContracts;

namespace CommandProcessorComponent.CommandHandlers
{
	/// <summary>
	/// Обработчик команды "CreateOrder".
	/// </summary>
	public class CreateOrderHandler : IPluginCommandHandler
	{
		#region Data / Properties

		private readonly OrderService orderService;

		#endregion


		#region Constructor

		/// <summary>
		/// Создает новый экземпляр <see cref="CreateOrderHandler"/>.
		/// </summary>
		/// <param name="orderService">Сервис по работе заказами</param>
		/// <exception cref="ArgumentNullException">
		/// Аргумент <paramref name="orderService"/> имеет пустую ссылку.
		/// </exception>
		public CreateOrderHandler(OrderService orderService)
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
		/// Обработчик команды "CreateOrder".
		/// </summary>
		/// <param name="ctx">Контекст с необходимыми данными для обработки команды.</param>
		/// <param name="serializedCommandWithArguments">Десериализованная строка команды вместе с аргументами.</param>
		/// <returns>Возвращает результат с кодом команды, который был передан в запросе и сообщением об исполнении.</returns>
		public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
		{
			var command = CreateCommand(serializedCommandWithArguments);

			var result = new CommandResult("CreateOrder");

			// Only BusinessValidationException turns into an error result, keeping its UI flag.
			// Any other exception propagates out of Handle.
			try
			{
				var orderDto = orderService.CreateOrder(command.Comment, command.IsSkipCar);
				result.Ok(XmlSerializerHelper.Serialize(orderDto));
			}
			catch (BusinessValidationException ex)
			{
				result.Error(ex.Message, ex.IsNeedToShowInUi);
			}

			return result;
		}

		/// <summary>
		/// Метод, инициализирующий экземпляр команды.
		/// </summary>
		/// <param name="command">Строка команды.</param>
		private static CreateOrder CreateCommand(string command)
		{
			var commandParts = command.Split(' ');

			// Token 1 is the skip-car flag. Text other than "true" or "false" leaves it false.
			bool.TryParse(commandParts[1], out var isSkipCar);

			// The comment is tokens 2 onward rejoined with single spaces, which restores the
			// original text and its spacing.
			var parts = string.Join(" ", commandParts.Skip(2));

			return new CreateOrder(parts, isSkipCar);
		}

		#endregion
	}
}
