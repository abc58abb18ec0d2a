using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using InterComponentContracts.Interfaces;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Запросить комбо доступные для использования в данном заказе (т.е. которые можно добавить в текущий заказ)
    /// </summary>
    public class GetAvailableCombo : IPluginCommand
    {
        /// <summary>
        /// Carries no arguments.
        /// </summary>
        public GetAvailableCombo()
        {
        }
    }
}
