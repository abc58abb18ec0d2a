/*
 * Removes products from the stop list. The command text's second token holds one or more
 * semicolon-separated entries, each parsed into a StopListArgument. The stop list service then
 * removes them through the scoped operation service. Failures during removal are logged and turned
 * into error results, with permission denials reported by a distinct message.
 */
using System;
using System.Linq;
using CommandProcessorComponent.Interfaces;
using CommandProcessorComponent.Services;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using NLog;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace CommandProcessorComponent.CommandHandlers
{
    public class RemoveProductFromStopListHandler : IPluginCommandHandler
    {
        private readonly ILogger logger;
        private readonly StopListService stopListService;

        public RemoveProductFromStopListHandler(StopListService stopListService, ILogger logger)
        {
            this.stopListService = stopListService ?? throw new ArgumentNullException(nameof(stopListService));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            // Parsing happens before the try block, so malformed command text throws to the caller
            // instead of becoming an error result.
            var command = CreateCommand(serializedCommandWithArguments);

            var result = new CommandResult(nameof(RemoveProductFromStopList));

            try
            {
                stopListService.RemoveProducts(ctx.ScopedOperationService, command.Data);
                result.Ok();
            }
            catch (PermissionDeniedException e)
            {
                // Permission errors are caught ahead of the general handler so that they get the
                // "Error PermissionDenied" suffix on the command name.
                logger.Error(e);
                result.Error(result.CommandName + " Error PermissionDenied");
            }
            catch (Exception e)
            {
                // Any other failure is logged and reduced to a generic error; the exception
                // details go only to the log.
                logger.Error(e);
                result.Error(result.CommandName + " Error");
            }

            return result;
        }

        private static RemoveProductFromStopList CreateCommand(string command)
        {
            // Token 1 is split on ';', so "a;b;c" yields three stop list arguments.
            return new RemoveProductFromStopList(command.Split(' ')[1].Split(';').Select(StopListArgument.CreateFromCommandArgument).ToList());
        }
    }
}
