/*
 * Returns every order held in the order cache repository, sorted by open time from oldest to
 * newest, as an XML-serialized OrderDto array. No filter is applied, and the command string is not
 * read.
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
    public class GetCachedCancelledMobileOrdersHandler : IPluginCommandHandler
    {
        private readonly IOrderCacheRepository orderCacheRepository;

        public GetCachedCancelledMobileOrdersHandler(IOrderCacheRepository orderCacheRepository)
        {
            this.orderCacheRepository =
                orderCacheRepository ?? throw new ArgumentNullException(nameof(orderCacheRepository));
        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var result = new CommandResult("GetCancelledCachedMobileOrders");

            var orders = orderCacheRepository.GetAllOrders()
                .OrderBy(ax => ax.OpenTime)
                .ToArray();

            // The explicit type argument makes the serializer treat OrderDto[] as the declared
            // type.
            var resultData = XmlSerializerHelper.Serialize<OrderDto[]>(orders);

            result.Ok(resultData);

            return result;
        }
    }
}
