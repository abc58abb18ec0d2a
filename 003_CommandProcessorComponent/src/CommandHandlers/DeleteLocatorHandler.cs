using CommandProcessorComponent.Interfaces;
using CommandProcessorComponent.Services;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices;
using Brarovo.Front.Api.Editors;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using System;
using InterComponentContracts;

namespace CommandProcessorComponent.CommandHandlers
{
	/// <summary>
	/// Обработчик команды "DeleteLocator"
	/// </summary>
	public class DeleteLocatorHandler : IPluginCommandHandler
	{
		#region Data / Properties

		private readonly CashierService cashierService;

		private readonly LocatorService locatorService;

		#endregion


		#region Constructor

		/// <summary>
		/// Создает новый экземпляр <see cref="DeleteLocatorHandler"/>.
		/// </summary>
		/// <exception cref="ArgumentNullException">
		/// Аргумент <paramref name="locatorService"/> или <paramref name="cashierService"/>
		/// имеют пустую ссылку.
		/// </exception>
		public DeleteLocatorHandler(LocatorService locatorService, CashierService cashierService)
		{
			#region Argument checks

			// Both services are required, because Handle uses each on every call.
			if(locatorService == null)
				throw new ArgumentNullException(nameof(locatorService));
			if (cashierService == null)
				throw new ArgumentNullException(nameof(cashierService));

			#endregion

			this.locatorService = locatorService;
			this.cashierService = cashierService;
		}

		#endregion


		#region Implementation of IPluginCommandHandler

		/// <summary>
		/// Обработчик команды "DeleteLocator".
		/// </summary>
		/// <param name="ctx">Контекст с необходимыми данными для обработки команды.</param>
		/// <param name="serializedCommandWithArguments">Десериализованная строка команды вместе с аргументами.</param>
		/// <returns>Возвращает результат с кодом команды, который был передан в запросе и сообщением об исполнении.</returns>
		public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
		{
			var command = CreateCommand(serializedCommandWithArguments);

			var result = new CommandResult("DeleteLocator");

			// Reuses the shared edit session when present, otherwise creates a new one for this
			// command.
			var editSession = ctx.GlobalEditSession ?? ctx.ScopedOperationService.CreateEditSession();

			// Only the raw value of the order id is passed to the locator service.
			locatorService.DeleteLocator(editSession, command.OrderId.Value);

			// Only SessionOpened is checked here, not HasChanges. Outside an opened session a
			// submit always follows the deletion.
			if (!ctx.SessionOpened)
			{
				// Credentials are fetched only on the submit path.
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
		private static DeleteLocator CreateCommand(string command)
		{
			var commandParts = command.Split(' ');
			var num = int.Parse(commandParts[1]);
			// Token layout is 1 the order number and 2 the order id.
			var arg1 = OrderId.CreateFromCommandArgument(commandParts[2]);
			return new DeleteLocator(num, arg1);
		}

		#endregion
	}
}
