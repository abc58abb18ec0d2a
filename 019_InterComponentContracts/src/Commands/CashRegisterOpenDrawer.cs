/*
 * Plugin command with no data; its type alone identifies the request.
 */
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using InterComponentContracts.Interfaces;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Открыть денежный ящик
    /// </summary>
    public class CashRegisterOpenDrawer : IPluginCommand
    {
        /// <summary>
        /// It takes no arguments, so all instances are interchangeable.
        /// </summary>
        public CashRegisterOpenDrawer()
        {
        }
    }
}
