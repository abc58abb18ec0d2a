using System;
using NLog;

namespace Brarovo.Front.Api.TordeNo.Common.Perfromance
{
    /// <summary>
    /// Writes the steps of one cashier action, tied together by the action's id, to the
    /// "Performance" log, so the way of a press through the components can be followed by its id.
    /// </summary>
    public class PerformanceActionLoggerWrapper
    {
        private static readonly ILogger PerfLogger = LogManager.GetLogger("Performance");

        public void LogActionGuid(Guid actionGuid, string stepName, string methodName)
        {
            PerfLogger.Debug("Action {ActionGuid}: {StepName} in {MethodName}.", actionGuid, stepName, methodName);
        }
    }
}
