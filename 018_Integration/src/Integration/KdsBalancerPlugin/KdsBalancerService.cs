/*
 * Calls a separate kitchen display balancing plugin through the front operation service. Each
 * public method builds a request, and a private generic helper serializes it to JSON, calls the
 * named operation on that plugin and deserializes the JSON reply into a typed response. The
 * constructor fixes the target terminal once: it stays unset when the host terminal is main and is
 * otherwise the group's main terminal, and every call passes it. Errors surface as exceptions from
 * the helper, except in GetTerminals, which turns a reply flagged as an error into an empty array.
 */
using System;
using System.Diagnostics;
using Integration.KdsBalancerPlugin.CallModels;
using Newtonsoft.Json;
using NLog;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Organization;

namespace Integration.KdsBalancerPlugin
{
    /// <summary>
    /// Сервис для взаимодействия с плагином управления KDS.
    /// </summary>
    public class KdsBalancerService : IMultipleKitchenService
    {
        /// <summary>
        /// Plugin name sent with every call, together with the module id and the operation name.
        /// </summary>
        private const string PluginName = "Brarovo.Front.Api.KDSBalancerPlugin";
        private const string OperationName = "SetBatchTerminalStatus";
        /// <summary>
        /// Read from PluginContext when the instance is created, so the plugin context must already
        /// be available before construction.
        /// </summary>
        private readonly IOperationService operationService = PluginContext.Operations;
        private readonly ILogger logger;
        /// <summary>
        /// Stays null when the host terminal is main; otherwise it holds the group's main terminal
        /// and is passed as the target of every external call.
        /// </summary>
        private readonly ITerminal mainTerminal;
        private readonly int pluginModuleId;

        /// <summary>
        /// Инициализирует новый экземпляр службы для работы с плагином управления роздачей.
        /// </summary>
        /// <param name="pluginModuleId">Идентификатор модуля плагина, в котором проходили установки.</param>
        /// <param name="logger">Логгер плагина.</param>
        /// <param name="isHostTerminalMain">Является ли текущий терминал главным.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="pluginModuleId"/> is negative.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="logger"/> is null.
        /// </exception>
        public KdsBalancerService(int pluginModuleId, ILogger logger, bool isHostTerminalMain)
        {
            if (pluginModuleId < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(pluginModuleId));
            }

            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            this.pluginModuleId = pluginModuleId;
            // The main terminal is looked up only once, here, so this instance does not see a
            // later change of the group's main terminal.
            if (!isHostTerminalMain)
            {
                mainTerminal = operationService.GetHostTerminalsGroup().MainTerminal;
            }
        }

        /// <summary>
        /// Установить статус терминалов
        /// </summary>
        /// <param name="enableTerminals">Ид терминалов для включения</param>
        /// <param name="disableTerminals">Ид терминалов для выключения</param>
        /// <param name="isRebalanceRequired">Нужно ли перебалансировать блюда</param>
        public SetBatchTerminalStatusResponse SetBatchTerminalStatus(
            string[] enableTerminals,
            string[] disableTerminals,
            bool isRebalanceRequired)
        {
            if (enableTerminals == null)
            {
                throw new ArgumentNullException(nameof(enableTerminals));
            }

            if (disableTerminals == null)
            {
                throw new ArgumentNullException(nameof(disableTerminals));
            }

            if (enableTerminals.Length < 2)
            {
                throw new ArgumentException(nameof(enableTerminals));
            }

            if (disableTerminals.Length < 2)
            {
                throw new ArgumentException(nameof(disableTerminals));
            }

            SetBatchTerminalStatusRequest request = new SetBatchTerminalStatusRequest()
            {
                EnableTerminals = enableTerminals,
                DisableTerminals = disableTerminals,
                IsRebalanceRequired = isRebalanceRequired
            };

            // The helper throws if the reply is blank or deserializes to null, so a non-null
            // response is always returned.
            return CallExternalOperation<SetBatchTerminalStatusRequest, SetBatchTerminalStatusResponse>(
                OperationName,
                request);
        }

        /// <summary>
        /// Получить терминалы.
        /// Если ошибка то вернет пустой массив.
        /// </summary>
        public Terminal[] GetTerminals()
        {
            // The overload without a request sends null instead of JSON.
            var response = CallExternalOperation<GetTerminalResponse>("GetTerminals");
            // A reply flagged as an error is logged whole at Warn level and yields an empty array.
            // Blank or unreadable replies still throw from the helper.
            if (response.Error)
            {
                logger.Warn("Some error was received: {@Response}.", response);
                return Array.Empty<Terminal>();
            }

            return response.Data;
        }

        /// <summary>
        /// Получить информацию по статусам для КГ если требуемая КГ не указан вернет по всем
        /// </summary>
        public GetKitchenAndQueueStatusesResponse GetKitchensStatuses(Guid? kitchenGuid = null)
        {
            // The "D" format gives 32 hex digits in hyphenated groups of 8-4-4-4-12 with no
            // braces. A null kitchenGuid leaves the request null, and the helper sends it without
            // serializing it.
            string? request = kitchenGuid?.ToString("D");
            return CallExternalOperation<string, GetKitchenAndQueueStatusesResponse>("GetKitchenAndQueueStatuses", request);
        }

        /// <summary>
        /// Получить ИД терминалов которые привязанны к КГ.
        /// </summary>
        /// <param name="kitchenId">Требуемый ид КГ</param>
        /// <returns>Ответ с терминалами КГ.</returns>
        public GetKitchenTerminalsResponse GetKitchenTerminals(Guid kitchenId)
        {
            // The helper serializes this string too, so the plugin receives it as a quoted JSON
            // string.
            string request = kitchenId.ToString("D");
            return CallExternalOperation<string, GetKitchenTerminalsResponse>("GetKitchenTerminals", request);
        }

        /// <summary>
        /// Вкл выкл КГ и терминалов.
        /// </summary>
        /// <param name="kitchenId">Ид КГ</param>
        /// <param name="turnOn">Включить, Истина Ложь</param>
        /// <param name="terminals">Терминалы</param>
        public SwitchKitchenGroupAndTerminalsResponse SwitchKitchenGroupAndTerminals(Guid kitchenId, bool turnOn, Guid[]? terminals)
        {
            SwitchKitchenGroupAndTerminalsRequest request = new SwitchKitchenGroupAndTerminalsRequest()
            {
                KitchenGroupId = kitchenId,
                KitchenGroupIsActive = turnOn,
                TerminalIds = terminals ?? Array.Empty<Guid>()
            };

            return CallExternalOperation<SwitchKitchenGroupAndTerminalsRequest, SwitchKitchenGroupAndTerminalsResponse>(
                "SwitchKitchenGroupAndTerminals",
                request);
        }

        /// <summary>
        /// Shared call path: serialize, trace, call the other plugin on the stored terminal, then
        /// validate and deserialize the reply. Exceptions from the operation service pass through
        /// unchanged.
        /// </summary>
        private TResponse CallExternalOperation<TRequest, TResponse>(string operationName, TRequest request)
            where TRequest : class
            where TResponse : class
        {
            if (operationName == null)
            {
                throw new ArgumentNullException(nameof(operationName));
            }

            // Only a null request is sent as null. Any other value, including a plain string, goes
            // through JSON serialization.
            string serializedRequest = request == null ? null : JsonConvert.SerializeObject(request);

            logger.Trace(
                "Calling external operation: {@Plugin}.{@Operation} with request: {@Request}",
                PluginName,
                operationName,
                serializedRequest);
            // The stopwatch exists only when Trace is enabled; otherwise the logged elapsed time
            // is null.
            Stopwatch? sw = null;
            if (logger.IsTraceEnabled)
            {
                sw = Stopwatch.StartNew();
            }

            string serializedResponse;
            try
            {
                serializedResponse = operationService.CallExternalOperation<string, string>(
                    pluginModuleId,
                    PluginName,
                    operationName,
                    serializedRequest,
                    mainTerminal);
            }
            finally
            {
                // The stopwatch stops even when the call throws, and the exception then propagates
                // without a response log.
                sw?.Stop();
            }

            logger.Trace("External operation response: {@Response}, elapsed: {@Time} in ms.",
                         serializedResponse,
                         sw?.ElapsedMilliseconds);
            // An empty or whitespace reply cannot be deserialized into a response, so it is
            // rejected before parsing.
            if (string.IsNullOrWhiteSpace(serializedResponse))
            {
                throw new InvalidOperationException("External service returned null or empty response.");
            }

            // A reply of the JSON literal null deserializes to null, and the next check catches
            // it.
            TResponse response = JsonConvert.DeserializeObject<TResponse>(serializedResponse);
            if (response == null)
            {
                throw new InvalidOperationException("Deserialization of response returned null.");
            }

            return response;
        }

        /// <summary>
        /// Used by operations that take no input; it forwards a null string request.
        /// </summary>
        private TResponse CallExternalOperation<TResponse>(string operationName)
            where TResponse : class
        {
            return CallExternalOperation<string, TResponse>(operationName, null);
        }
    }
}
