using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using InterComponentContracts.Interfaces;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Получить информацию о настройках плагинов (длинна номера заказа, бейдж кода пользователя) 
    /// и информацию о пользователе
    /// </summary>
    public class GetInitialData : IPluginCommand
    {
        /// <summary>
        /// Carries no arguments.
        /// </summary>
        public GetInitialData()
        {
        }
    }
}
