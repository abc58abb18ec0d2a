/*
 * Passes a QR code for an order to AdvService.ScanQr and returns Ok on success. On failure the
 * service's error text is logged and also returned as the command error. No edit session or
 * credentials are involved.
 */
using System;
using Integration.AdvPlugin;
using CommandProcessorComponent.Interfaces;
using CommandProcessorComponent.Services;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using NLog;
using Brarovo.Front.Api;

namespace CommandProcessorComponent.CommandHandlers
{
    public class AddQrHandler : IPluginCommandHandler
    {
        private readonly AdvService advService;
        private readonly ILogger logger;

        public AddQrHandler(
            AdvService advService,
            ILogger logger)
        {
            this.advService = advService ?? throw new ArgumentNullException(nameof(advService));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public CommandResult Handle(
            CommandExecutionContext ctx,
            string serializedCommandWithArguments)
        {
            var command = CreateCommand(serializedCommandWithArguments);
            var commandResult = new CommandResult(nameof(AddQR));
            // ScanQr receives the raw Guid inside the order id, not the OrderId wrapper.
            var result = advService.ScanQr(command.OrderId.Value, command.QrCode);
            if (result.Result)
            {
                commandResult.Ok();
            }
            else
            {
                var errorText = result.ErrorMessage;
                logger.Error(errorText);
                commandResult.Error(errorText);
            }

            return commandResult;
        }

        private static AddQR CreateCommand(string serializedCommandWithArguments)
        {
            // Tokens are 1 index, 2 order id and 3 QR code. The code is one token, so a code with
            // spaces is cut at the first space and the remaining tokens are ignored.
            var split = serializedCommandWithArguments.Split(' ');
            var index = int.Parse(split[1]);
            var orderId =
                Brarovo.Front.Api.TordeNo.Common.ValueObjects.OrderId.CreateFromCommandArgument(split[2]);
            var qrCode = split[3];
            return new AddQR(index, orderId, qrCode);
        }
    }
}
