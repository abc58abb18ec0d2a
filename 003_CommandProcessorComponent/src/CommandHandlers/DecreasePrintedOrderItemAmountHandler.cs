using CommandProcessorComponent.Interfaces;
using CommandProcessorComponent.Services;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices;
using NLog;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Editors;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using System;
using InterComponentContracts;

namespace CommandProcessorComponent.CommandHandlers
{
	/// <summary>
	/// Обработчик команды "DecreasePrintedOrderItemAmount".
	/// Уменьшает количество блюд у уже распечатанной позиции в заказе.
	/// </summary>
	public class DecreasePrintedOrderItemAmountHandler : IPluginCommandHandler
	{
		#region Data / Properties

		private readonly CashierService cashierService;

		private readonly OrderProductItemService orderProductItemService;

		#endregion


		#region Constructor

		/// <summary>
		/// Создает новый экземпляр <see cref="DecreasePrintedOrderItemAmountHandler"/>.
		/// </summary>
		/// <param name="cashierService">Сервис кассира.</param>
		/// <param name="orderProductItemService">Сервис позиции в заказе.</param>
		/// <exception cref="ArgumentNullException">
		/// Аргументы <paramref name="cashierService"/> или <paramref name="orderProductItemService"/>
		/// имеют пустые ссылочные значения.
		/// </exception>
		public DecreasePrintedOrderItemAmountHandler(CashierService cashierService, OrderProductItemService orderProductItemService)
		{
			#region Argument checks

			if(cashierService == null)
				throw new ArgumentNullException(nameof(cashierService));
			if (orderProductItemService == null)
				throw new ArgumentNullException(nameof(orderProductItemService));

			#endregion

			this.cashierService = cashierService;
			this.orderProductItemService = orderProductItemService;
		}

		#endregion


		#region Implementation of IPluginCommandHandler

		/// <summary>
		/// Обработчик команды "DecreasePrintedOrderItemAmount".
		/// </summary>
		/// <param name="ctx">Контекст с необходимыми данными для обработки команды.</param>
		/// <param name="serializedCommandWithArguments">Десериализованная строка команды вместе с аргументами.</param>
		/// <returns>Возвращает результат с кодом команды, который был передан в запросе и сообщением об исполнении.</returns>
		public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
		{
			// Parsing runs first, so malformed input throws before any edit.
			var command = CreateCommand(serializedCommandWithArguments);

			var result = new CommandResult("DecreasePrintedOrderItemAmount");

			// Reuses the shared edit session when present, otherwise creates a new one for this
			// command.
			var editSession = ctx.GlobalEditSession ?? ctx.ScopedOperationService.CreateEditSession();

			// The decrease is applied to the edit session before credentials are chosen.
			// Credentials matter only for the submit below.
			orderProductItemService.DecreasePrintedOrderItemAmount(editSession, command.OrderId, command.OrderItemId, command.NewAmount);

			// Manager credentials are used when token 6 was "true", otherwise the registered
			// cashier's.
			var cashierCredentials = command.AsManager
										? ManagerCredentialsWorker.GetManagerCredentials()
										: cashierService.GetRegisteredCashierCredentials();

			// A submit happens only outside an opened session and only if the decrease produced
			// changes.
			if (!ctx.SessionOpened && editSession.HasChanges)
				ctx.ScopedOperationService.SubmitChanges(editSession, cashierCredentials); // Сохраняем изменения на сервере

			result.Ok();
			return result;
		}

		/// <summary>
		/// Метод, инициализирующий экземпляр команды.
		/// </summary>
		/// <param name="command">Команда вместе с аргументами.</param>
		/// <returns>Экземпляр <see cref="DecreasePrintedOrderItemAmount"/>.</returns>
		private static DecreasePrintedOrderItemAmount CreateCommand(string command)
		{
			var commandParts = command.Split(' ');
			var num = int.Parse(commandParts[1]);
			var arg1 = OrderId.CreateFromCommandArgument(commandParts[2]);
			// The item id is token 4, and token 3 is not read.
			var arg2 = OrderItemId.CreateFromCommandArgument(commandParts[4]);
			// The new amount is token 5. int.Parse throws on non-numeric or out-of-range text such
			// as "2147483648", before any edit.
			var arg3 = int.Parse(commandParts[5]);
			// bool.Parse throws on anything but "true" or "false", in any case.
			var arg5 = bool.Parse(commandParts[6]);

			return new DecreasePrintedOrderItemAmount(num, arg1, arg2, arg3, arg5);
		}

		#endregion
	}
}
