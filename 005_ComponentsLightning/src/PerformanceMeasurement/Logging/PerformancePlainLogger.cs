/*
 * Writes one multi-line debug entry per finished measurement to the logger passed in; with a null
 * logger, both the constructor message and Log do nothing. The entry lists the input time, the
 * type, elapsed and render times, the recorded actions and modes, and the per-type statistics.
 */
using NLog;

namespace ComponentsLightning.PerformanceMeasurement.Logging {
    public class PerformancePlainLogger {
        private readonly Logger logger;

        public PerformancePlainLogger(Logger logger) {
            this.logger = logger;
            this.logger?.Debug("Performance measurement initialized");
        }

        public void Log(PerfLogData pd) {
            // The last line flags the entry. It reads "New max" when the summary equals the stats
            // maximum, otherwise "More than 2x average" when the summary is at least twice the
            // average, and is empty in all other cases. Example: average 100, max 300 and summary
            // 250 give the second label.
            this.logger?.Debug(
                 "--- " + 
                 $"\r\nUser input at {pd.UserInputDateTime}" +
                 $"\r\nType: {pd.ActionType}, Since last input T+{pd.ElapsedMs} ms" +
                 $"\r\nEvent finised: {pd.StoppedAfterAction}" +
                 $"\r\nAction type: {pd.ActionType}, OrderNumber: {pd.OrderNumber}, PluginCallResult: {pd.PluginCallResult}" +
                 $"\r\nViewUserAction: {pd.ViewUserAction}, Controller user action: {pd.ControllerUserAction}, ModalAction: {pd.ModalAction}" +
                 $"\r\nIsEmployeeFoodMode: {pd.IsEmployeeFoodMode}, IsStornoProductMode: {pd.IsStornoProductMode}, IsDeliveryMode: {pd.IsDeliveryMode}" +
                 $"\r\nResources usage:" +
                 $"\r\nLast render lasted:{pd.LastRenderMs} ms, last render proc time:{pd.LastRenderProcMs} ms" +
                 $"\r\nSummary time: {pd.SummaryTime} ms" +
                 $"\r\nStats:" +
                 $"\r\n\tCategory:{pd.ActionType}, count: {pd.Stats.Count}, min:{pd.Stats.Min}, avg:{pd.Stats.Avg}, median:{pd.Stats.Median}, max:{pd.Stats.Max}" +
                 $"\r\n\t{((pd.SummaryTime == pd.Stats.Max) ? "New max" : ((pd.SummaryTime >= pd.Stats.Avg * 2) ? "More than 2x average" : ""))}" +
                 $"\r\n");
        }
    }
}
