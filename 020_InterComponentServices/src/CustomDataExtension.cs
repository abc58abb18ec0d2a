/*
 * Extension methods over IOperationService custom data, in two layers. The WithException methods
 * call the service directly, but first throw a test exception when EmulateException is on. The
 * TryNTimes wrappers run those methods in a retry loop that swallows failures and returns a
 * fallback value. Retry count, delay and logger are static, so all callers share them, and
 * SetSettings changes them. Until SetSettings is called there is one attempt, and errors go
 * unlogged because the logger is null.
 */
using System;
using System.Threading;
using NLog;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Exceptions;

namespace InterComponentServices
{
    public static class CustomDataExtension
    {
        public static bool EmulateException { get; set; } = false;

        private static int timesToTry = 1;
        private static int delayMs = 1000;

        private static ILogger log = null;

        /// <summary>
        /// Nothing is validated here. A timesToTry of 0 or less skips the loop entirely, so every
        /// wrapper returns its default without calling the service.
        /// </summary>
        public static void SetSettings(int timesToTry, int delayMs, ILogger log)
        {
            CustomDataExtension.timesToTry = timesToTry;
            CustomDataExtension.delayMs = delayMs;
            CustomDataExtension.log = log;
        }

        /// <summary>
        /// With timesToTry 3 and delayMs 1000, failures on attempts 1 and 2 each block the calling
        /// thread for 1 s. A failure on attempt 3 is logged and defaultValue is returned. A success
        /// on any attempt returns at once.
        /// </summary>
        private static T TryNTimes<T>(
            Func<T> func,
            T defaultValue,
            string funcName)
        {
            for (var i = 1; i <= timesToTry; i++)
            {
                try
                {
                    return func();
                }
                catch (Exception ex)
                {
                    if (i == timesToTry)
                        LogError(ex, funcName);
                    else
                        Thread.Sleep(delayMs);
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Nothing is returned, so the caller cannot tell whether the write succeeded.
        /// </summary>
        public static void TryNTimesAddOrUpdateCustomData(this IOperationService operationService, string key, string data)
        {
            TryNTimes(() =>
            {
                operationService.AddOrUpdateCustomDataWithException(key, data);
                return 0;
            }, 0, nameof(TryNTimesAddOrUpdateCustomData));
        }

        /// <summary>
        /// False means either that the service reported no removal or that every attempt failed.
        /// </summary>
        public static bool TryNTimesRemoveCustomData(this IOperationService operationService, string key)
        {
            return TryNTimes(() => operationService.TryRemoveCustomDataWithException(key), false, nameof(TryNTimesRemoveCustomData));
        }

        /// <summary>
        /// A failure returns string.Empty, whereas whatever the service itself returns passes
        /// through unchanged.
        /// </summary>
        public static string TryNTimesGetCustomData(this IOperationService operationService, string key)
        {
            return TryNTimes(() => operationService.TryGetCustomDataWithException(key), string.Empty, nameof(TryNTimesGetCustomData));
        }

        public static void AddOrUpdateCustomDataWithException(this IOperationService operationService, string key, string data)
        {
            ThrowIfEmulateException();
            operationService.AddOrUpdateCustomData(key, data);
        }

        public static string TryGetCustomDataWithException(this IOperationService operationService, string key)
        {
            ThrowIfEmulateException();
            return operationService.TryGetCustomData(key);
        }

        public static bool TryRemoveCustomDataWithException(this IOperationService operationService, string key)
        {
            ThrowIfEmulateException();
            return operationService.TryRemoveCustomData(key);
        }

        /// <summary>
        /// The flag is checked before each real call, so while it is on, every retry attempt fails
        /// too.
        /// </summary>
        private static void ThrowIfEmulateException()
        {
            if (EmulateException)
            {
                throw new ExternalOperationFailedException("test exception");
            }
        }

        private static void LogError(Exception ex, string funcName)
        {
            // For example, "Unable to TryNTimesGetCustomData for 3 times". TryNTimes always passes
            // the caught exception, so the null branch is not reached from there.
            var logStr = $"Unable to {funcName} for {timesToTry} times";
            if (ex != null)
            {
                log?.Error(ex, logStr);
            }
            else
            {
                log?.Error(logStr);
            }
        }
    }
}
