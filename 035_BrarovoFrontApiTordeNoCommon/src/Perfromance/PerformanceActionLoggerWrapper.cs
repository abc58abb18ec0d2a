using System;
using NLog;

namespace Brarovo.Front.Api.TordeNo.Common.Perfromance
{
    /// <summary>
    /// Пишет путь действия пользователя по компонентам: одна строка на этап с Guid действия, так что
    /// по журналу "PerformanceAction" видно, где и когда прошло нажатие.
    /// </summary>
    public class PerformanceActionLoggerWrapper
    {
        private static readonly Logger Log = LogManager.GetLogger("PerformanceAction");

        public void LogActionGuid(Guid actionGuid, string place, string method)
        {
            Log.Trace("{ActionGuid} {Place} {Method}", actionGuid, place, method);
        }
    }
}
