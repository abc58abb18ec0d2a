/*
 * Parses an order id from the command, calls AdvService.ApplyLoyaltyPoints for that order with
 * false as the flag, and returns the response code and description as an XML-serialized
 * ApplyLoyaltyPointsDto. There is no error handling, so parse and service exceptions reach the
 * caller.
 */
using CommandProcessorComponent.Interfaces;
using Integration.AdvPlugin;
using Integration.AdvPlugin.Common;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentContracts.Dto.Promo;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using System;

namespace CommandProcessorComponent.CommandHandlers
{
    public class CancelApplyLoyaltyPointsHandler : IPluginCommandHandler
    {
        private readonly AdvService advService;

        public CancelApplyLoyaltyPointsHandler(AdvService advService)
        {
            this.advService = advService ?? throw new ArgumentNullException(nameof(advService));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var cmd = CreateCommand(serializedCommandWithArguments);

            var commandResult = new CommandResult(nameof(CancelApplyLoyaltyPoints));

            // The response is not inspected here; whatever Code it carries is passed through
            // inside an Ok result, so the caller must read Code to learn the outcome.
            var response = advService.ApplyLoyaltyPoints(cmd.OrderId.Value, false);

            commandResult.Ok(XmlSerializerHelper.Serialize(GetDto(response)));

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
        /// Expected tokens: [0] command name, [1] integer cooking place type, [2] order id. A
        /// missing token throws IndexOutOfRangeException, and non-numeric text in [1] throws
        /// FormatException.
        /// </summary>
        private static CancelApplyLoyaltyPoints CreateCommand(string serializedCommandWithArguments)
        {
            var array = serializedCommandWithArguments.Split(' ');

            var cookingPlaceType = int.Parse(array[1]);

            var orderId = Brarovo.Front.Api.TordeNo.Common.ValueObjects.OrderId.CreateFromCommandArgument(array[2]);

            return new CancelApplyLoyaltyPoints(cookingPlaceType, orderId);
        }
    }
}
