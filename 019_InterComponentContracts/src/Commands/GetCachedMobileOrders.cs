/*
 * Parameterless request command; no order or filter is passed, so its type alone identifies the
 * request.
 */
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Получить закешированные мобильные заказы
    /// </summary>
    public class GetCachedMobileOrders : IPluginCommand
    {
        /// <summary>
        /// It takes no arguments, so all instances are interchangeable.
        /// </summary>
        public GetCachedMobileOrders()
        {
        }
    }
}
