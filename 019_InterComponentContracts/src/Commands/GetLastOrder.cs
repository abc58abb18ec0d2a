using InterComponentContracts.Dto;
using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Получить последний открываемый заказ. Команда выполняется на кухонном терминале, результат - в поле Data
    /// </summary>
    public class GetLastOrder : IPluginCommand
    {
        /// <summary>
        /// Carries no arguments.
        /// </summary>
        public GetLastOrder()
        {
        }
    }
}
