/*
 * Asks an external payment plugin to close its session and print the closing cheque, then turns
 * the plugin's JSON reply into a command result. The call goes through CallExternalOperation on
 * the module ID given at construction, with an empty string argument. The reply is deserialized
 * into SberbankPluginCloseSessionCallResult. Only success == true counts as success; otherwise the
 * reply's description becomes the error.
 */
using System;
using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Dto;
using InterComponentServices;
using NLog;
using Newtonsoft.Json;

namespace CommandProcessorComponent.CommandHandlers
{
	/// <summary>
	/// Хэндлер команды печати чека закрытия смены на сбербанковском эквайринге
	/// </summary>
	public class PrintCloseSessionCheckHandler : IPluginCommandHandler
	{
		private readonly int pluginModuleId;
		private readonly ILogger logger;

		public PrintCloseSessionCheckHandler(int pluginModuleId, ILogger logger)
		{
			this.pluginModuleId = pluginModuleId;
			this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
		}

		public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
		{
			var result = new CommandResult("PrintCloseSessionCheck");

			try
			{
				var callResult = ctx.ScopedOperationService.CallExternalOperation<string, string>(
					this.pluginModuleId,
					"Brarovo.Front.Api.SberbankPlugin",
					"CloseSession",
					"");
				logger.Info("PrintCloseSessionCheckHandler: call result: {@CallResult}", callResult);

				var callResultObj = JsonConvert.DeserializeObject<SberbankPluginCloseSessionCallResult>(callResult);

				// success is nullable, so a reply without the field is treated as a failure, not
				// as success.
				if (callResultObj.success == true)
				{
					result.Ok();
				}
				else
				{
					// When the plugin gives no description, a fixed fallback message is returned
					// so the error text is never null.
					var errDesc = callResultObj.description ?? "Вызов не вернул описание ошибки";
					logger.Error("PrintCloseSessionCheckHandler.Handle: {@ErrorDescription}", errDesc);
					result.Error(errDesc);
				}
			}
			catch (Exception e)
			{
				logger.Error(e);
				result.Error(e.Message);
			}

			return result;
		}
	}

	/// <summary>
	/// Shape of the plugin's JSON reply; the lowercase property names mirror its fields.
	/// </summary>
	public class SberbankPluginCloseSessionCallResult
	{
		public bool? success { get; set; }
		public string description { get; set; }
	}
}
