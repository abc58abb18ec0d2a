/*
 * Switches a batch of kitchen terminals on or off through the KDS balancer service. The second
 * token of the command is parsed as a CallDtRunnerCommandTypes value. The two terminal-code lists
 * in DTRunnerOptions are mask-checked and split, and the balancer is told to enable one list and
 * disable the other, in the order set by the command type. The response Status string is then
 * mapped to an Ok or error result. A bad enum token returns an error result, but invalid masks
 * throw BusinessValidationException, so callers must handle both outcomes.
 */
using CommandProcessorComponent.Services;
using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using Integration.KdsBalancerPlugin;
using Integration.KdsBalancerPlugin.CallModels;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Entities.Exceptions;

namespace CommandProcessorComponent.CommandHandlers
{
    public class CallKdsBalancerPluginHandler : IPluginCommandHandler
    {
        private readonly DTRunnerOptions dtRunnerOptions;
        private readonly DtRunnerOptionsValidator dtRunnerOptionsValidator;
        private readonly KdsBalancerService kdsBalancerService;
        /// <summary>
        /// Codes may be separated by commas, spaces or both; with RemoveEmptyEntries, "K1, K2 K3"
        /// splits into K1, K2 and K3, with no empty items.
        /// </summary>
        private readonly char[] splitSeparator = new[] { ',', ' ' };

        public CallKdsBalancerPluginHandler(DTRunnerOptions dtRunnerOptions, KdsBalancerService kdsBalancerService, DtRunnerOptionsValidator dtRunnerOptionsValidator)
        {
            this.dtRunnerOptions = dtRunnerOptions ?? throw new ArgumentNullException(nameof(dtRunnerOptions));
            this.kdsBalancerService = kdsBalancerService ?? throw new ArgumentNullException(nameof(kdsBalancerService));
            this.dtRunnerOptionsValidator = dtRunnerOptionsValidator;
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var commandResult = new CommandResult(nameof(CallKdsBalancerPlugin));
            
            // Token 1 must exist, otherwise indexing throws. Enum.TryParse also accepts numeric
            // text, so an undefined number such as "7" parses and later reaches the throwing
            // default arm of the switch below.
            if (!Enum.TryParse(
                serializedCommandWithArguments.Split(' ')[1],
                out CallDtRunnerCommandTypes dtRunnerType))
            {
                commandResult.Error(
                    InternalMessage.FailedToCastCalledCommandType);
                return commandResult;
            }

            var cmd = new CallKdsBalancerPlugin(dtRunnerType);

            // Both options are checked before throwing, so a single exception message can name
            // every invalid option at once.
            var invalidMaskOptions = new List<string>();

            if (!dtRunnerOptionsValidator.IsMaskValid(dtRunnerOptions.TerminalCodeDTRunnerActive))
            {
                invalidMaskOptions.Add(nameof(dtRunnerOptions.TerminalCodeDTRunnerActive));
            }

            if (!dtRunnerOptionsValidator.IsMaskValid(dtRunnerOptions.TerminalCodeDTRunnerInactive))
            {
                invalidMaskOptions.Add(nameof(dtRunnerOptions.TerminalCodeDTRunnerInactive));
            }

            if (invalidMaskOptions.Any())
            {
                // A mask failure is raised as an exception rather than returned in commandResult,
                // and no balancer call is made.
                throw new BusinessValidationException(CreateMaskInvalidValidationMessage(invalidMaskOptions), true);
            }
            var dtRunnerDevicesActive = dtRunnerOptions.TerminalCodeDTRunnerActive.Split(splitSeparator, StringSplitOptions.RemoveEmptyEntries);
            var dtRunnerDevicesInactive = dtRunnerOptions.TerminalCodeDTRunnerInactive.Split(splitSeparator, StringSplitOptions.RemoveEmptyEntries);

            // TurnOn passes the active list first and the inactive list second, and TurnOff swaps
            // them; both pass true as the third argument.
            SetBatchTerminalStatusResponse result = cmd.Type switch
            {
                CallDtRunnerCommandTypes.TurnOn => kdsBalancerService
                        .SetBatchTerminalStatus(dtRunnerDevicesActive, dtRunnerDevicesInactive, true),
                CallDtRunnerCommandTypes.TurnOff => kdsBalancerService
                        .SetBatchTerminalStatus(dtRunnerDevicesInactive, dtRunnerDevicesActive, true),
                _ => throw new ArgumentOutOfRangeException(cmd.Type.ToString("G"))
            };

            // Status is compared as exact, case-sensitive text; any value other than "Success" or
            // "Fail" gives the generic contact-support error.
            switch (result.Status)
            {
                case "Success":
                    {
                        commandResult.Ok();
                        break;
                    }
                case "Fail":
                    {
                        // A "Fail" with a non-blank error description reports that description to
                        // the user. Without one, goto default falls back to the generic support
                        // message.
                        if (!string.IsNullOrWhiteSpace(result.Error?.Description))
                        {
                            commandResult.Error(
                                $"KDSBalancerPlugin вернул ошибку: \"{result.Error.Description}\"", true);
                            break;
                        }

                        goto default;
                    }
                default:
                    {
                        commandResult.Error(
                            InternalMessage.OperationErrorContactSupport, true);
                        break;
                    }
            }

            return commandResult;
        }

        /// <summary>
        /// Requires at least one option name; the names are joined with ", ", for example
        /// "TerminalCodeDTRunnerActive, TerminalCodeDTRunnerInactive".
        /// </summary>
        private static string CreateMaskInvalidValidationMessage(List<string> invalidOptions)
        {
            if (invalidOptions.Count == 0)
            {
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(invalidOptions));
            }

            var param = string.Join(", ", invalidOptions);

            return $"Коды терминалов, указанные в параметре(ах): '{param}' не соответствуют маске. Пожалуйста, проверьте файл Settings.xml.";
        }
    }
}
