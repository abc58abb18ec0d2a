/*
 * Parameterless command whose type alone identifies the request.
 */
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using InterComponentContracts.Interfaces;

namespace InterComponentContracts.Commands
{
    public class OrdersHistory : IPluginCommand
    {
        public OrdersHistory()
        {
        }
    }
}
