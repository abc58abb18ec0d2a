/*
 * Returns the order the storage manager reports as active, mapped to an OrderDto by
 * OrderMapService and XML-serialized. When there is none, the result is an error instead.
 */
using System;
using CommandProcessorComponent.Interfaces;
using CommandProcessorComponent.Services;
using InterComponentContracts.Dto;
using InterComponentContracts.Dto.Order;
using InterComponentServices;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using InterComponentContracts.Commands;

namespace CommandProcessorComponent.CommandHandlers
{
    public class GetLastOrderHandler : IPluginCommandHandler
    {
        private readonly OrderMapService orderMapService;
        private readonly OrderStorageManager orderStorageManager;

        public GetLastOrderHandler(
            OrderStorageManager orderStorageManager,
            OrderMapService orderMapService)
        {
            this.orderStorageManager = orderStorageManager ?? throw new ArgumentNullException(nameof(orderStorageManager));
            this.orderMapService     = orderMapService     ?? throw new ArgumentNullException(nameof(orderMapService));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var result = new CommandResult(nameof(GetLastOrder));

            // FindActiveOrder takes no arguments, so OrderStorageManager alone decides which order
            // is returned.
            var order   = orderStorageManager.FindActiveOrder();

            if (order != null)
            {
                // Mapping happens only after the null check, so OrderMapService.Create is never
                // handed a missing order.
                OrderDto oDto = orderMapService.Create(order);
                result.Ok(XmlSerializerHelper.Serialize(oDto));
            }
            else
            {
                result.Error("Could not found last active order.", false);
            }

            return result;
        }
    }
}
