using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using InterComponentContracts.Interfaces;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Добавить платеж возможно к текущему открытому заказу
    /// </summary>
    public class AddTender : IPluginCommand
    {
        /// <summary>
        /// Carries no arguments; the handler picks the order itself.
        /// </summary>
        public AddTender()
        {
        }
    }
}
