using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using InterComponentContracts.Interfaces;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Закрытие кассовой смены (и закрытие рабочего дня?)
    /// </summary>
    public class CloseDayFr : IPluginCommand
    {
        /// <summary>
        /// Carries no arguments.
        /// </summary>
        public CloseDayFr()
        {
        }
    }
}
