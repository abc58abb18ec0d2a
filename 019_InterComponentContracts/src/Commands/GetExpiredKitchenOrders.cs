using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Получить заказы на кухне, у которых истекло время
    /// </summary>
    public class GetExpiredKitchenOrders : IPluginCommand
    {
        /// <summary>
        /// Carries no arguments.
        /// </summary>
        public GetExpiredKitchenOrders()
        {
        }
    }
}
