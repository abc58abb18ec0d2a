/*
 * Opens a cash register session by calling the session service with false, ignoring any command
 * arguments, and reports success once the call returns.
 */
using System;
using CommandProcessorComponent.Interfaces;
using CommandProcessorComponent.Services;
using InterComponentContracts.Dto;

namespace CommandProcessorComponent.CommandHandlers
{
	/// <summary>
	/// Обработчик открытия кассовой смены без печати чека на ФР
	/// </summary>
	public class OpenDayFrHandler : IPluginCommandHandler
	{
		private readonly CashRegisterSessionService cashRegisterSessionService;

		public OpenDayFrHandler(CashRegisterSessionService cashRegisterSessionService)
		{
			this.cashRegisterSessionService = cashRegisterSessionService ?? throw new ArgumentNullException(nameof(cashRegisterSessionService));
		}

		public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
		{
			var result = new CommandResult("OpenDayFr");

			// Any exception from opening the session is not caught here and propagates to the
			// caller instead of becoming an error result.
			cashRegisterSessionService.OpenCashRegisterSession(false);
			result.Ok();

			return result;
		}
	}
}
