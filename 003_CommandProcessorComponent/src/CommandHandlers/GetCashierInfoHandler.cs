/*
 * Resolves a cashier from a badge code carried in the command text. CreateCommand extracts the
 * code, CashierService looks the user up, and the result carries either the cashier's name or,
 * after the miss is logged, the invalid-identifier error.
 */
using System;
using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices;
using NLog;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace CommandProcessorComponent.CommandHandlers
{
    public class GetCashierInfoHandler : IPluginCommandHandler
    {
        private readonly CashierService cashierService;
        private readonly ILogger logger;

        public GetCashierInfoHandler(CashierService cashierService, ILogger logger)
        {
            this.cashierService = cashierService ?? throw new ArgumentNullException(nameof(cashierService));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var cmd = CreateCommand(serializedCommandWithArguments);

            var result = new CommandResult(nameof(GetCashierInfo));
            var cashier = cashierService.FindUserByBadgeNumber(cmd.UserBadgeCode);
            if (cashier != null)
            {
                result.Ok(cashier.Name);
            }
            else
            {
                var message = "Could not found user";
                logger.Error(message);
                // When no user matches, the InternalMessage value is passed with the second
                // argument set to true, where the other handlers here mostly pass false.
                result.Error(InternalMessage.InvalidCashierIdentifierRetry, true);
            }

            return result;
        }

        private static GetCashierInfo CreateCommand(string serializedCommandWithArguments)
        {
            // Splits on single spaces and takes the second token, so input "X 12345" yields badge
            // code "12345". Text with no space throws IndexOutOfRangeException, which Handle does
            // not catch.
            var args = serializedCommandWithArguments.Split(' ');
            var userBadgeCode = args[1];
            return new GetCashierInfo(userBadgeCode);
        }
    }
}
