/*
 * Reads every order from the cache repository, sorts them by save time and returns them
 * XML-serialized in a successful result.
 */
using System.Linq;
using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Dto;
using InterComponentContracts.Dto.Order;
using InterComponentServices.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using InterComponentContracts.Commands;

namespace CommandProcessorComponent.CommandHandlers
{
    public class GetCachedSavedOrdersHandler : IPluginCommandHandler
    {
        private readonly IOrderCacheRepository orderCacheRepository;

        public GetCachedSavedOrdersHandler(IOrderCacheRepository orderCacheRepository)
        {
            this.orderCacheRepository = orderCacheRepository;

        }

        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var result = new CommandResult(nameof(GetCachedSavedOrders));

            // OrderBy sorts ascending and is stable, so the oldest save comes first and orders
            // with equal SaveTime keep the repository's order. An empty cache yields an empty
            // serialized array, not an error.
            OrderDto[] savedOrders = orderCacheRepository
                .GetAllOrders()
                .OrderBy(a => a.SaveTime)
                .ToArray();

            result.Ok(XmlSerializerHelper.Serialize(savedOrders));
            return result;
        }

    }
}
