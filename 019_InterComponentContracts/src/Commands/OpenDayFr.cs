using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using InterComponentContracts.Interfaces;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Открытие рабочего дня и создание кассовой смены 
    /// </summary>
    public class OpenDayFr : IPluginCommand
    {
        /// <summary>
        /// Carries no arguments.
        /// </summary>
        public OpenDayFr()
        {
            
        }
    }
}
