using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Получит данные о последнем открываемом заказе. Команда идет на кухонный терминал, ответ - в поле Data.
    /// </summary>
    public class FindLastOrderOnTerminal : IPluginCommand
    {
        /// <summary>
        /// Carries no arguments.
        /// </summary>
        public FindLastOrderOnTerminal()
        {
        }
    }
}
