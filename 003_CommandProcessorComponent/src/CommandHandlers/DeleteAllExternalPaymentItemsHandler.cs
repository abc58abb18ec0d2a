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
	/// Обработчик команды "DeleteAllExternalPaymentItems".
	/// </summary>
	public class DeleteAllExternalPaymentItemsHandler : IPluginCommandHandler
	{
		#region Data / Properties

		private readonly CashierService cashierService;

		private readonly PaymentService paymentService;

		#endregion


		#region Constructor

		/// <summary>
		/// Создает новый экземпляр <see cref="DeleteAllExternalPaymentItemsHandler"/>.
		/// </summary>
		/// <param name="cashierService">Сервис кассира.</param>
		/// <param name="paymentService">Сервис по работе с оплатами.</param>
		/// <exception cref="ArgumentNullException">
		/// Аргументы <paramref name="cashierService"/> или <paramref name="paymentService"/>
		/// имеют пустые ссылочные значения.
		/// </exception>
		public DeleteAllExternalPaymentItemsHandler(CashierService cashierService, PaymentService paymentService)
		{
			#region Argument checks

			if(cashierService == null)
				throw new ArgumentNullException(nameof(cashierService));
			if(paymentService == null)
				throw new ArgumentNullException(nameof(paymentService));

			#endregion

			this.cashierService = cashierService;
			this.paymentService = paymentService;
		}

		#endregion


		#region Implementation of IPluginCommandHandler

		/// <summary>
		/// Обработчик команды "DeleteAllExternalPaymentItems".
		/// </summary>
		/// <param name="ctx">Контекст с необходимыми данными для обработки команды.</param>
		/// <param name="serializedCommandWithArguments">Десериализованная строка команды вместе с аргументами.</param>
		/// <returns>Возвращает результат с кодом команды, который был передан в запросе и сообщением об исполнении.</returns>
		public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
		{
			var command = CreateCommand(serializedCommandWithArguments);

			var result = new CommandResult("DeleteAllExternalPaymentItems");

			// Reuses the shared edit session when present, otherwise creates a new one for this
			// command.
			var editSession = ctx.GlobalEditSession ?? ctx.ScopedOperationService.CreateEditSession();

			// The order is read through ScopedOperationService, not from the edit session. It is
			// then handed to the payment service together with the session.
			var order = ctx.ScopedOperationService.GetOrderById(command.OrderId.Value);

			paymentService.DeleteAllExternalPaymentItems(editSession, order);

			// Credentials are fetched only when a submit follows. That is outside an opened
			// session and only if payment items were actually removed.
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
		private static DeleteAllExternalPaymentItems CreateCommand(string command)
		{
			var commandParts = command.Split(' ');
			var num = int.Parse(commandParts[1]);
			// Token layout is 1 the order number and 2 the order id.
			var arg1 = OrderId.CreateFromCommandArgument(commandParts[2]);
			return new DeleteAllExternalPaymentItems(num, arg1);
		}

		#endregion
	}
}
