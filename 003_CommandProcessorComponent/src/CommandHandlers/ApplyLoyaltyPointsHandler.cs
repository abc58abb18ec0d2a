/*
 * Handles the ApplyLoyaltyPoints text command by asking AdvService to apply loyalty points to an
 * order and returning the service's Code and Description. CreateCommand parses the terminal and
 * order ids. Handle reports Ok with whatever code the service returned, so the command fails only
 * when parsing or the service call throws.
 */
using InterComponentContracts.Commands;
using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Dto;
using InterComponentContracts.Dto.Promo;
using Integration.AdvPlugin;
using Integration.AdvPlugin.Common;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using System;

namespace CommandProcessorComponent.CommandHandlers
{
    public class ApplyLoyaltyPointsHandler : IPluginCommandHandler
    {
        private readonly AdvService advService;

        public ApplyLoyaltyPointsHandler(AdvService advService)
        {
            this.advService = advService ?? throw new ArgumentNullException(nameof(advService));
        }
        
        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var command = CreateCommand(serializedCommandWithArguments);
            
            var commandResult = new CommandResult("ApplyLoyaltyPoints");

            var response = advService.ApplyLoyaltyPoints(command.OrderId.Value, true);
            
            commandResult.Ok(GetDto(response).Serialize());
            
            return commandResult;
        }

        private ApplyLoyaltyPointsDto GetDto(ApplyLoyaltyPointsResponse response)
        {
            return new ApplyLoyaltyPointsDto
            {
                Code = response.Code,
                Description = response.Description
            };
        }
        
        /// <summary>
        /// Index 1 must be an integer terminal id and index 2 the order id; int.Parse throws on a
        /// non-numeric terminal token.
        /// </summary>
        private static ApplyLoyaltyPoints CreateCommand(string serializedCommandWithArguments)
        {
            var args = serializedCommandWithArguments.Split(' ');
            var terminalId = int.Parse(args[1]);
            var orderId = OrderId.CreateFromCommandArgument(args[2]);
            return new ApplyLoyaltyPoints(terminalId, orderId);
        }
    }
}
