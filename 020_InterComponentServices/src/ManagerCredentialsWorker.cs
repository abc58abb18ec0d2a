/*
 * Checks a manager's PIN against an expected personal code and a permission list through
 * PluginContext.Operations. The credentials from the last passing check are kept in a static field
 * for GetManagerCredentials. That state is process-wide and shared by all callers.
 */
using System;
using NLog;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Security;

namespace InterComponentServices
{
    public static class ManagerCredentialsWorker
    {
        private static ICredentials _credentials;
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        
        /// <summary>
        /// When the code matches, resultMessage is "True" or "False", and a failed permission check
        /// clears the stored credentials. A code mismatch or a blank argument leaves any earlier
        /// stored credentials in place. Exceptions from the authentication and user calls reach the
        /// caller.
        /// </summary>
        public static bool AuthManager(string personalUserCode, string managerPinCode, string[] permissionCodes, out string resultMessage)
        {
            if (!string.IsNullOrWhiteSpace(personalUserCode) && !string.IsNullOrWhiteSpace(managerPinCode))
            {
                Logger.Debug("Try to auth personal user code {0}", personalUserCode);
                var credentials = PluginContext.Operations.AuthenticateByPin(managerPinCode);
                var user = PluginContext.Operations.GetUser(credentials);
                if (user.Code == personalUserCode)
                {
                    Logger.Debug("User was founded name: {0} id: {1}", user.Name, user.Id.ToString());
                    var permissionCheckRes = PluginContext.Operations.CheckPermissions(user, permissionCodes);
                    _credentials = permissionCheckRes ? credentials : null;
                    resultMessage = permissionCheckRes.ToString();
                    return permissionCheckRes;
                }
                else
                {
                    resultMessage = "Incorrect combination of personal code and password or user not found!";
                    Logger.Warn(resultMessage);
                    return false;
                }
            }

            resultMessage = "Arguments error";
            Logger.Warn(resultMessage);
            return false;
        }

        /// <summary>
        /// This throws InvalidOperationException until an AuthManager call has passed its
        /// permission check, and again after a later call fails that check.
        /// </summary>
        public static ICredentials GetManagerCredentials()
        {
            var credentials = _credentials;
            if (credentials == null)
            {
                Logger.Warn($"Не удалось получить данные для аутентификации менеджера.");
                throw new InvalidOperationException("Manager is not authenticated.");
            }

            return credentials;
        }
    }
}
