/*
 * A plugin command carrying a user badge number; only null is refused, so empty or whitespace text
 * passes.
 */
using System;

namespace InterComponentContracts.Commands
{
    public class RegisterCashier : Interfaces.IPluginCommand
    {
        public string UserBadgeNumber { get; }

        public RegisterCashier(string userBadgeNumber)
        {
            UserBadgeNumber = userBadgeNumber ?? throw new ArgumentNullException(nameof(userBadgeNumber));
        }
    }
}
