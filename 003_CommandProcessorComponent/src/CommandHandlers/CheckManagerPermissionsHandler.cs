/*
 * Checks a manager's personal user code and PIN against the permission codes held in the settings,
 * and reports the outcome as success or error. Handle parses the two space-separated arguments and
 * passes them, with settings.ManagerPermissionCodes, to ManagerCredentialsWorker.AuthManager. It
 * then copies that call's out message into the result either way.
 */
using System;
using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices;
using InterComponentContracts;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;

namespace CommandProcessorComponent.CommandHandlers
{
	/// <summary>
	/// Обработчик команды "CheckManagerPermissions".
	/// </summary>
	public class CheckManagerPermissionsHandler : IPluginCommandHandler
	{
		#region Data / Properties

		/// <summary>
		/// Supplies ManagerPermissionCodes for every check; the constructor rejects null.
		/// </summary>
		private readonly Settings settings;

		#endregion


		#region Constructor

		/// <summary>
		/// Создает новый экземпляр <see cref="CheckManagerPermissionsHandler"/>
		/// </summary>
		/// <param name="settings">Настройки Brarovo</param>
		/// <exception cref="ArgumentNullException">
		/// Аргумент <paramref name="settings"/> имеет пустую ссылку.
		/// </exception>
		public CheckManagerPermissionsHandler(Settings settings)
		{
			#region Argument checks

			if(settings == null)
				throw new ArgumentNullException(nameof(settings));

			#endregion

			this.settings = settings;
		}

		#endregion


		#region Implementation of IPluginCommandHandler
		
		/// <inheritdoc />
		public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
		{
			var command = CreateCommand(serializedCommandWithArguments);
			var result = new CommandResult("CheckManagerPermissions");
			var managerAuthorized = ManagerCredentialsWorker.AuthManager(command.PersonalUserCode, command.ManagerPinCode, settings.ManagerPermissionCodes, out var codeError);
			// The message from AuthManager is returned on success as well as on failure.
			if (managerAuthorized)
				result.Ok(codeError);
			else
				result.Error(codeError, false);
			return result;
		}


		/// <summary>
		/// Метод, инициализирующий экземпляр команды.
		/// </summary>
		/// <param name="serializedCommandWithArguments">Команда с аргументами.</param>
		/// <returns>Экземпляр <see cref="CheckManagerPermissions"/>.</returns>
		private static CheckManagerPermissions CreateCommand(string serializedCommandWithArguments)
		{
			// Expects "<name> <userCode> <pin>". Fewer than three parts throws
			// IndexOutOfRangeException, and any extra parts are ignored.
			var parts = serializedCommandWithArguments.Split(' ');
			var personalUserCode = parts[1];
			var managerPinCode = parts[2];

			return new CheckManagerPermissions(personalUserCode, managerPinCode);
		}
		#endregion
	}
}
