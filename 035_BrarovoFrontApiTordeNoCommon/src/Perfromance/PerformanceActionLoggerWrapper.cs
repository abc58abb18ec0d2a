using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using NLog;

namespace Brarovo.Front.Api.TordeNo.Common.Perfromance
{
    /// <summary>
    /// Follows one user action (by its guid) through the components: each step is logged with the
    /// time elapsed since the action was first seen.
    /// </summary>
    public class PerformanceActionLoggerWrapper
    {
        private static readonly ILogger Log = LogManager.GetLogger("Performance");

        private readonly ConcurrentDictionary<Guid, Stopwatch> actions = new ConcurrentDictionary<Guid, Stopwatch>();

        public void LogActionGuid(Guid actionGuid, string place, string methodName)
        {
            if (actionGuid == Guid.Empty)
            {
                return;
            }

            if (actions.Count > 1000)
            {
                // Only recent actions are followed; old ones are dropped so the table stays small.
                actions.Clear();
            }

            var stopwatch = actions.GetOrAdd(actionGuid, _ => Stopwatch.StartNew());
            Log.Trace("Action {ActionGuid}: {Place} ({Method}) at {Elapsed} ms", actionGuid, place, methodName, stopwatch.ElapsedMilliseconds);
        }
    }
}
