using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Dto;
using InterComponentServices;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.TordeNo.Common;
using System;
using CommandProcessorComponent.Services;
using InterComponentContracts;

namespace CommandProcessorComponent.CommandHandlers
{
	/// <summary>
	/// Обработчик команды "DeleteHungOrders"
	/// </summary>
	public class DeleteHungOrdersHandler : IPluginCommandHandler
	{
		#region Data / Properties

		private readonly HungOrdersService hungOrdersService;

		#endregion

		#region Constructor

		/// <summary>
		/// Создает новый экземпляр <see cref="DeleteHungOrdersHandler"/>.
		/// </summary>
		/// <param name="hungOrdersService">Сервис "Подвешенных заказов".</param>
		/// <exception cref="ArgumentNullException">
		/// Аргумент <paramref name="hungOrdersService"/> имеет пустую ссылку.
		/// </exception>
		public DeleteHungOrdersHandler(HungOrdersService hungOrdersService)
		{
			#region Argument checks

			// The service is required, because Handle calls it on every request.
			if(hungOrdersService == null)
				throw new ArgumentNullException(nameof(hungOrdersService));

			#endregion

			this.hungOrdersService = hungOrdersService;
		}

		#endregion

		#region Public methods

		/// <summary>
		///  Обработчик команды "DeleteHungOrders"
		/// </summary>
		/// <param name="ctx">Контекст с необходимыми данными для обработки команды.</param>
		/// <param name="serializedCommandWithArguments">Десериализованная строка команды вместе с аргументами.</param>
		/// <returns>Возвращает результат с кодом команды, который был передан в запросе и сообщением об исполнении.</returns>
		public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
		{
			var result = new CommandResult("DeleteHungOrders");
			// Runs with manager credentials, never the cashier's, and reads no arguments. The
			// result is Ok unless this call throws.
			hungOrdersService.TryDeleteHungOrders(ctx.ScopedOperationService, ManagerCredentialsWorker.GetManagerCredentials());
			result.Ok();

			return result;
		}

		#endregion
	}
}
