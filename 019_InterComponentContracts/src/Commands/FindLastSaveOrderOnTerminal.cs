using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Получить номер последнего сохраненного заказа. Команда идет на кухонный терминал, ответ - в поле Data.
    /// </summary>
    public class FindLastSaveOrderOnTerminal : IPluginCommand
    {
        /// <summary>
        /// Carries no arguments.
        /// </summary>
        public FindLastSaveOrderOnTerminal()
        {
        }
    }
}
