using CommandProcessorComponent.Interfaces;
using CommandProcessorComponent.Services;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices;
using Brarovo.Front.Api.Editors;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using System;
using System.Linq;
using InterComponentContracts;

namespace CommandProcessorComponent.CommandHandlers
{
	/// <summary>
	/// Обработчик команды "ChangeOrderType".
	/// </summary>
	public class ChangeOrderTypeHandler : IPluginCommandHandler
	{
		#region Data / Properties

		private readonly CashierService cashierService;

		private readonly OrderService orderService;

		#endregion


		#region Constructor

		/// <summary>
		/// Создает новый экземпляр <see cref="ChangeOrderTypeHandler"/>
		/// </summary>
		/// <param name="cashierService">Сервис кассира</param>
		/// <param name="orderService">Сервис заказа</param>
		/// <exception cref="ArgumentNullException">
		/// Аргументы <paramref name="cashierService"/> или <paramref name="orderService"/>
		/// имеют пустые ссылочные значения.
		/// </exception>
		public ChangeOrderTypeHandler(CashierService cashierService, OrderService orderService)
		{
			#region Argument checks

			if(cashierService == null)
				throw new ArgumentNullException(nameof(cashierService));
			if (orderService == null)
				throw new ArgumentNullException(nameof(orderService));

			#endregion

			this.cashierService = cashierService;
			this.orderService = orderService;
		}

		#endregion


		#region Implementation of IPluginCommandHandler

		/// <summary>
		/// Обработчик команды "ChangeOrderType".
		/// </summary>
		/// <param name="ctx">Контекст с необходимыми данными для обработки команды.</param>
		/// <param name="serializedCommandWithArguments">Десериализованная строка команды вместе с аргументами.</param>
		/// <returns>Возвращает результат с кодом команды, который был передан в запросе и сообщением об исполнении.</returns>
		public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
		{
			// Parsing runs first, so malformed input throws before an edit session is touched.
			var command = CreateCommand(serializedCommandWithArguments);

			var result = new CommandResult("ChangeOrderType");

			// Reuses the shared edit session when present, otherwise creates a new one for this
			// command.
			var editSession = ctx.GlobalEditSession ?? ctx.ScopedOperationService.CreateEditSession();

			// Only the raw value of the order id is passed to the service.
			orderService.SetOrderType(editSession, command.OrderId.Value, command.OrderTypeName);

			// Credentials are fetched only when a submit will follow. That is outside an opened
			// session and only if the edit changed something.
			if (!ctx.SessionOpened && editSession.HasChanges)
			{
				var cashierCredentials = cashierService.GetRegisteredCashierCredentials();
				ctx.ScopedOperationService.SubmitChanges(editSession, cashierCredentials); // Сохраняем изменения на сервере
			}

			result.Ok();
			return result;
		}

		/// <summary>
		/// Метод, инициализирующий экземпляр команды.
		/// </summary>
		/// <param name="command">Строка команды.</param>
		private static ChangeOrderType CreateCommand(string command)
		{
			var commandParts = command.Split(' ');
			var num = int.Parse(commandParts[1]);
			var arg1 = OrderId.CreateFromCommandArgument(commandParts[2]);
			// The type name is tokens 3 onward rejoined with single spaces, so it may contain
			// spaces. For example, "... Take away" gives "Take away".
			var arg2 = string.Join(" ", commandParts.Skip(3));

			return new ChangeOrderType(num, arg1, arg2);
		}

		#endregion
	}
}
