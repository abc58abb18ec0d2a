/*
 * Returns every order held in the order cache repository, sorted by open time from oldest to
 * newest, serialized to XML. The command string is not read.
 */
using System;
using System.Linq;
using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentContracts.Dto.Order;
using InterComponentServices.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace CommandProcessorComponent.CommandHandlers
{
    public class GetCachedMobileOrdersHandler : IPluginCommandHandler
    {
        private readonly IOrderCacheRepository orderCacheRepository;

        public GetCachedMobileOrdersHandler(IOrderCacheRepository orderCacheRepository)
        {
            this.orderCacheRepository =
                orderCacheRepository ?? throw new ArgumentNullException(nameof(orderCacheRepository));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var result = new CommandResult("GetCachedMobileOrders");

            // OrderBy is stable, so orders with equal open times keep the order in which the
            // repository returned them.
            var orders = orderCacheRepository
                .GetAllOrders()
                .OrderBy(ax => ax.OpenTime)
                .ToArray();

            var resultData = XmlSerializerHelper.Serialize(orders);

            result.Ok(resultData);

            return result;
        }
    }
}
