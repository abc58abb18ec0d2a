using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices;
using NLog;
using System;
using Brarovo.Front.Api;
using Brarovo.Front.Api.LightningConfigManager.Contracts;
using InterComponentContracts;

namespace CommandProcessorComponent.CommandHandlers
{
	/// <summary>
	/// Обработчик команды CloseUiApplication
	/// </summary>
	public class CloseUiApplicationHandler : IPluginCommandHandler
	{
		#region Data / Properties

		private readonly ILogger logger;

		private readonly LightningConfigManagerClient lightningConfigManagerClient;

		private readonly ConfigUpdateStateService configUpdateStateService;

		#endregion

		#region Constructors

		/// <summary>
		/// Создает новый экземпляр <see cref="CloseUiApplicationHandler"/>.
		/// </summary>
		/// <param name="logger">Экземпляр логгера <see cref="ILogger"/>.</param>
		/// <param name="lightningConfigManagerClient">Клиент диспетчера конфигурации.</param>
		/// <param name="configUpdateStateService">Сервис сообщения об остановке обмена данными между конфигуратором 
		/// и диспетчером конфигурации.</param>
		/// <exception cref="ArgumentNullException">
		/// Один из аргументов имеет пустую ссылку.
		/// </exception>
		public CloseUiApplicationHandler(ILogger logger, LightningConfigManagerClient lightningConfigManagerClient,
			ConfigUpdateStateService configUpdateStateService)
		{
			#region Argument checks

			if(logger == null)
				throw new ArgumentNullException(nameof(logger));
			if(lightningConfigManagerClient == null)
				throw new ArgumentNullException(nameof(lightningConfigManagerClient));
			if (configUpdateStateService == null)
				throw new ArgumentNullException(nameof(configUpdateStateService));

			#endregion

			this.logger = logger;
			this.lightningConfigManagerClient = lightningConfigManagerClient;
			this.configUpdateStateService = configUpdateStateService;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Обработчик команды CloseUiApplication
		/// </summary>
		/// <param name="ctx">Контекст с необходимыми данными для обработки команды.</param>
		/// <param name="serializedCommandWithArguments">Десериализованная строка команды вместе с аргументами.</param>
		/// <returns>Возвращает результат с кодом команды и сообщением об исполнении.</returns>
		public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
		{
			// The start and finish trace lines bracket the handler, so a missing finish line shows
			// that it stopped partway.
			logger.Trace("Handling of {@CommandName} command start.", "CloseUiApplication");

			var result = new CommandResult("CloseUiApplication");

			//обработка контекста
			var contextData = configUpdateStateService.GetContextData();
			// The report is sent before the state is reset. Both use the same context data, read
			// once above, so they refer to the same context.
			lightningConfigManagerClient.TrySendReport(new ConsumerReportRequestDto(contextData, ConsumerReportTypeDto.Info, "Сигнал завершения работы UI отправлен."));
			// Sets the update state to false for that same context.
			configUpdateStateService.SetState(false, contextData);

			// Ok is set unconditionally, and the command string is never parsed.
			result.Ok();
			logger.Trace("Handling of {@CommandName} finished.", "CloseUiApplication");

			return result;
		}
		#endregion
	}
}
