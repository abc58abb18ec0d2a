/*
 * Asks the time recorder service to synchronise its date and converts the outcome into a command
 * result, ignoring the command arguments and the context. A reported failure returns the service's
 * message, while an exception is logged and answered with the generic unknown-error message.
 */
using System;
using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using Integration.TimeRecorderTd;
using NLog;
using Brarovo.Front.Api.TordeNo.Common;

namespace CommandProcessorComponent.CommandHandlers
{
    public class TimeRecorderHandler : IPluginCommandHandler
    {
        private readonly TimeRecorderTdService timeRecorderTdService;
        private readonly ILogger logger;

        public TimeRecorderHandler(TimeRecorderTdService timeRecorderTdService, ILogger logger)
        {
            this.timeRecorderTdService = timeRecorderTdService ?? throw new ArgumentNullException(nameof(timeRecorderTdService));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var result = new CommandResult(nameof(TimeRecorder));

            try
            {
                // Success is judged only by the Result flag; ErrorMessage is read only when that
                // flag is false.
                var commandResult = timeRecorderTdService.SyncDate();

                if (commandResult.Result)
                {
                    result.Ok();
                }
                else
                {
                    var message = commandResult.ErrorMessage;
                    logger.Error(message);
                    result.Error(message);
                }
            }
            catch (Exception e)
            {
                logger.Error(e);
                result.Error(InternalMessage.UnknownError);
            }

            return result;
        }
    }
}
