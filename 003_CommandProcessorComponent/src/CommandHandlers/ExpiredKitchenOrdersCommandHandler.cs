/*
 * Returns the expired kitchen orders reported by ExpiredKitchenOrdersService as an XML-serialized
 * array in the command result's Value. The command string is not read.
 */
using CommandProcessorComponent.Interfaces;
using CommandProcessorComponent.Services;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentContracts.Dto.Kitchen;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace CommandProcessorComponent.CommandHandlers
{
    internal class ExpiredKitchenOrdersCommandHandler : IPluginCommandHandler
    {
        private readonly ExpiredKitchenOrdersService expiredKitchenOrdersService;

        public ExpiredKitchenOrdersCommandHandler(ExpiredKitchenOrdersService expiredKitchenOrdersService)
        {
            this.expiredKitchenOrdersService = expiredKitchenOrdersService;
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var result = new CommandResult("GetExpiredKitchenOrders");

            ExpiredKitchenOrderDto[] expiredKitchenOrderDtos = expiredKitchenOrdersService.GetExpiredMiniOrbOrders();
            // Value is assigned directly and Ok is called afterwards without an argument, whereas
            // other handlers pass their payload to Ok.
            result.Value = XmlSerializerHelper.Serialize(expiredKitchenOrderDtos);

            result.Ok();

            return result;
        }
    }
}
