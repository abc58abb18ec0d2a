/*
 * Asks AdvService to remove a QR code from an order and turns its reply into a command result. On
 * success the result is marked Ok. On failure the service's error message is logged and returned
 * as the result's error.
 */
using System;
using CommandProcessorComponent.Interfaces;
using Integration.AdvPlugin;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using NLog;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace CommandProcessorComponent.CommandHandlers
{
    public class DeleteQrHandler : IPluginCommandHandler
    {
        private readonly AdvService advService;
        private readonly ILogger logger;

        public DeleteQrHandler(AdvService advService, ILogger logger)
        {
            this.advService = advService ?? throw new ArgumentNullException(nameof(advService));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var command = CreateCommand(serializedCommandWithArguments);

            var result = new CommandResult("DeleteQR");

            // Only the order id's underlying value and the raw QR token are sent; the parsed
            // station id is not used in this call.
            var mopResult = advService.DeleteQr(command.OrderId.Value, command.QrCode);

            if (mopResult.Result)
            {
                result.Ok();
                return result;
            }

            var errorMessage = mopResult.ErrorMessage;

            logger.Error(errorMessage);

            result.Error(errorMessage, false);

            return result;
        }

        private static DeleteQR CreateCommand(string serializedCommandWithArguments)
        {
            // Token 3 becomes the QR code as given, so the code keeps only the text up to the next
            // space; later tokens are ignored.
            var parts = serializedCommandWithArguments.Split(' ');

            var stationId = int.Parse(parts[1]);
            var orderId = OrderId.CreateFromCommandArgument(parts[2]);
            var qrCode = parts[3];
            
            return new DeleteQR(stationId, orderId, qrCode);
        }
    }
}
