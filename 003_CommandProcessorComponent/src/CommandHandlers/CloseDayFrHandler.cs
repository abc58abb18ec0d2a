using CommandProcessorComponent.Interfaces;
using CommandProcessorComponent.Services;
using InterComponentContracts.Dto;
using System;
using InterComponentContracts;

namespace CommandProcessorComponent.CommandHandlers
{
	/// <summary>
	/// Выполняет закрытие кассовой смены на фискальном регистраторе.
	/// </summary>
	public class CloseDayFrHandler : IPluginCommandHandler
	{
		#region Data / Properties

		private readonly CashRegisterSessionService cashRegisterSessionService;

		#endregion


		#region Constructor

		/// <summary>
		/// Создает новый экземпляр <see cref="CloseDayFrHandler"/>.
		/// </summary>
		/// <param name="cashRegisterSessionService">Сервис кассовой смены.</param>
		/// <exception cref="ArgumentNullException">
		/// Аргумент <paramref name="cashRegisterSessionService"/> имеет пустую ссылку.
		/// </exception>
		public CloseDayFrHandler(CashRegisterSessionService cashRegisterSessionService)
		{
			#region Argument checks

			if(cashRegisterSessionService == null)
				throw new ArgumentNullException(nameof(cashRegisterSessionService));

			#endregion

			this.cashRegisterSessionService = cashRegisterSessionService;
		}

		#endregion


		#region Implementation of IPluginCommandHandler

		/// <summary>
		/// Обработчик команды "CloseDayFr".
		/// </summary>
		/// <param name="ctx">Контекст с необходимыми данными для обработки команды.</param>
		/// <param name="serializedCommandWithArguments">Десериализованная строка команды вместе с аргументами.</param>
		/// <returns>Возвращает результат с кодом команды, который был передан в запросе и сообщением об исполнении.</returns>
		public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
		{
			// Neither the context nor the command string is read. Every call closes the session
			// the same way.
			var result = new CommandResult("CloseDayFr");
			// Any exception from closing propagates, so Ok is reached only after the close has
			// returned.
			cashRegisterSessionService.CloseCashRegisterSession(false);
			result.Ok();
			return result;
		}

		#endregion
	}
}
