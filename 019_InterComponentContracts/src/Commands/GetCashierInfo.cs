using System;
using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Получить информацию о кассире
    /// </summary>
    public class GetCashierInfo : IPluginCommand
    {
        /// <summary>
        /// An empty badge code is accepted; only null throws.
        /// </summary>
        public GetCashierInfo(string userBadgeCode)
        {
            UserBadgeCode = userBadgeCode ?? throw new ArgumentNullException(nameof(userBadgeCode));
        }

        /// <summary>
        /// Код для идентификации пользователя
        /// </summary>
        public string UserBadgeCode { get; }
    }
}
