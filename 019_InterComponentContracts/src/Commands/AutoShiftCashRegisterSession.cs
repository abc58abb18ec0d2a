using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using InterComponentContracts.Interfaces;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Закрыть кассовую сессию на этом устройстве, затем на ней же открыть новую.<br/>
    /// Как если бы пользователь на этом устройстве нажал меню-Касса-Закрыть кассу, затем нажал кнопку Открыть кассу.<br/>
    /// Вся информация о закрытой сессии - в документе CashShift.<br/>
    /// Затребует ввести денежные средства в кассу.<br/>
    /// </summary>
    public class AutoShiftCashRegisterSession : IPluginCommand
    {
        /// <summary>
        /// Carries no arguments; it always acts on the session of the device that runs it.
        /// </summary>
        public AutoShiftCashRegisterSession()
        {
        }
    }
}
