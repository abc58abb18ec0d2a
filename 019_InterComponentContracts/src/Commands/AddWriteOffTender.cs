using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using InterComponentContracts.Interfaces;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Добавить платеж возможно к текущему открытому заказу
    /// </summary>
    public class AddWriteOffTender : IPluginCommand
    {
        /// <summary>
        /// Carries no arguments; the order is chosen by the handler.
        /// </summary>
        public AddWriteOffTender()
        {
        }
    }
}
