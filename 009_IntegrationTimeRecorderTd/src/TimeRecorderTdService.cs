/*
 * Sends one time-recorder command at a time to the external "TD10Server" operation and turns the
 * reply into a TimeRecorderTdResult. Each public method passes its command to Call, which
 * serializes a new request, logs it and invokes the external operation. ParseResponse then maps
 * the JSON reply to success only when its result is "ok". The failure paths inside the try blocks
 * and the non-ok branches log the problem and return Result false with the fixed support message
 * instead of rethrowing.
 */
using Integration.TimeRecorderTd.Command;
using Newtonsoft.Json;
using NLog;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Organization;
using System;

namespace Integration.TimeRecorderTd
{
	public class TimeRecorderTdService
	{
		private readonly ILogger logger;

		private const string UnexpectedErrorMessage = "Ошибка при выполнении операции. Обратитесь в техническую поддержку.";

		private const string PluginServiceName = "TD10Server";
		private const string PluginMethodName = "ExternalRequest";

		private readonly int pluginModuleId;

		/// <summary>
		/// Stays null when the host terminal is the main one. Otherwise it holds the group's main
		/// terminal, which Call passes to every external operation call.
		/// </summary>
		private readonly ITerminal mainTerminal;
		private readonly IOperationService operationService = PluginContext.Operations;

		public TimeRecorderTdService(ILogger log, int pluginModuleId, bool isHostTerminalMain)
		{
			logger = log ?? throw new ArgumentNullException(nameof(log));

			if (pluginModuleId < 0)
				throw new ArgumentOutOfRangeException(nameof(pluginModuleId));
			this.pluginModuleId = pluginModuleId;

			if (!isHostTerminalMain)
				mainTerminal = PluginContext.Operations.GetHostTerminalsGroup().MainTerminal;
		}

		public TimeRecorderTdResult SyncDate() => Call(TimeRecorderCommand.SetDate);
		public TimeRecorderTdResult RefreshUsers() => Call(TimeRecorderCommand.RefreshUsers);
		public TimeRecorderTdResult RemoveAllUsers() => Call(TimeRecorderCommand.RemoveAllUsers);
		public TimeRecorderTdResult ReadAllPunches() => Call(TimeRecorderCommand.ReadAllPunches);
		public TimeRecorderTdResult RemoveAllPunches() => Call(TimeRecorderCommand.RemoveAllPunches);

		private TimeRecorderTdResult Call(TimeRecorderCommand command)
		{
			var req = new Td10ExternalRequest(command);

			// The enum member name, such as "SetDate", used only to label log entries.
			var name = command.ToString();

			string resp;
			try
			{
				var jsonContent = JsonConvert.SerializeObject(req);
				logger.Info("Try to call externall method {@ExternalMethodName} with payload {@Content}", name, jsonContent);

				// Serialization and the external call share one try block. A failure in either
				// returns the generic message without reaching ParseResponse.
				resp = operationService.CallExternalOperation<string, string>(
					pluginModuleId, 
					PluginServiceName, 
					PluginMethodName, 
					jsonContent, 
					mainTerminal);
			}
			catch (Exception ex)
			{
				logger.Error(ex, "{OperationName} request failed. Error: {ErrorMessage}", name, ex.Message);
				return new TimeRecorderTdResult 
				{ 
					Result = false, 
					ErrorMessage = UnexpectedErrorMessage 
				};
			}
			if (!string.IsNullOrEmpty(resp))
			{
				logger.Info("{@OperationName} response received: {@Response}", name, resp);
			}
			
			return ParseResponse(resp, name);
		}

		private TimeRecorderTdResult ParseResponse(string responseString, string operationName)
		{
			Td10ExternalResponse response;
			try
			{
				response = JsonConvert.DeserializeObject<Td10ExternalResponse>(responseString);
			}
			catch (Exception ex)
			{
				logger.Error(ex, "{OperationName} response deserialization failed. Error: {ErrorMessage}", operationName, ex.Message);
				return new TimeRecorderTdResult
				{
					Result = false,
					ErrorMessage = UnexpectedErrorMessage
				};
			}

			if (response == null)
			{
				logger.Warn("{OperationName} response is null or invalid. Raw: {RawResponse}", operationName, responseString);
				return new TimeRecorderTdResult
				{
					Result = false,
					ErrorMessage = UnexpectedErrorMessage
				};
			}

			// The comparison ignores case, so "OK" or "ok" gives true. A missing result (null) or
			// any other text, such as "error", gives false.
			var userEntryApplicationResult = response.Result?.Equals("ok", StringComparison.OrdinalIgnoreCase) ?? false;

			if (!userEntryApplicationResult)
			{
				logger.Warn("{OperationName} failed. Result: {Result}, Message: {Message}", operationName, response.Result, response.Message);
			}
			// On failure the device's message is appended to the support text after a newline. For
			// example, Message "busy" gives the fixed text, a line break, then "busy".
			return new TimeRecorderTdResult
			{
				Result = userEntryApplicationResult,
				ErrorMessage = userEntryApplicationResult ? null : $"{UnexpectedErrorMessage}\n{response.Message}"
			};
		}
	}
}
