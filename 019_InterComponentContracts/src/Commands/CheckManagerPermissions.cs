using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using InterComponentContracts.Interfaces;
using System;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Проверить права менеджера по коду менеджера и пин-коду
    /// </summary>
    public class CheckManagerPermissions : IPluginCommand
    {
        /// <summary>
        /// Команда для проверки прав менеджера по коду менеджера и пин-коду
        /// </summary>
        /// <param name="personalUserCode">Код менеджера</param>
        /// <param name="managerPinCode">Пин-код менеджера</param>
        public CheckManagerPermissions(string personalUserCode, string managerPinCode)
        {
            // Empty strings pass; only null is rejected for either code.
            PersonalUserCode = personalUserCode ?? throw new ArgumentNullException(nameof(personalUserCode));
            ManagerPinCode = managerPinCode ?? throw new ArgumentNullException(nameof(managerPinCode));
        }

        /// <summary>
        /// Код менеджера
        /// </summary>
        public string PersonalUserCode { get; }

        /// <summary>
        /// Пин-код менеджера
        /// </summary>
        public string ManagerPinCode { get; }
    }
}
