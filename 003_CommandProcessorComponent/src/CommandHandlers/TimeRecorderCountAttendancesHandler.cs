/*
 * Asks the time recorder service to read all attendance punches and turns the outcome into a
 * command result. The command arguments and the context are not used. Success carries no payload.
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
    /// <summary>
    ///     Считывает все отметки прихода и ухода из Time Recorder TD
    /// </summary>
    public class TimeRecorderCountAttendancesHandler : IPluginCommandHandler
    {
        private readonly TimeRecorderTdService timeRecorderTdService;
        private readonly ILogger logger;

        public TimeRecorderCountAttendancesHandler(TimeRecorderTdService timeRecorderTdService, ILogger logger)
        {
            this.timeRecorderTdService = timeRecorderTdService ?? throw new ArgumentNullException(nameof(timeRecorderTdService));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var result = new CommandResult(nameof(TimeRecorderCountAttendances));

            try
            {
                var commandResult = timeRecorderTdService.ReadAllPunches();
                if (commandResult.Result)
                {
                    result.Ok();
                }
                else
                {
                    // A failure reported by the service passes the service's own message to both
                    // the log and the caller.
                    var message = commandResult.ErrorMessage;
                    logger.Error(message);
                    result.Error(message);
                }
            }
            catch (Exception e)
            {
                logger.Error(e);
                // Exceptions are logged in full, but the caller gets only the generic
                // unknown-error message.
                result.Error(InternalMessage.UnknownError);
            }

            return result;
        }
    }
}
