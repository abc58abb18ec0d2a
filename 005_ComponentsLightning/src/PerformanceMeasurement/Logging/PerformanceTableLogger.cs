/*
 * Logs a measurement as one semicolon-separated line on the "PerformanceTable" logger at debug
 * level. Log feeds each PerfLogData field through LabelsValuesString in a fixed order, so labels
 * and values line up by position. GetString then puts all labels before all values.
 */
using NLog;
using System.Text;

namespace ComponentsLightning.PerformanceMeasurement.Logging
{
    public class PerformanceTableLogger
    {
        private static readonly Logger Logger = LogManager.GetLogger("PerformanceTable");

        public void Log(PerfLogData pd) {
            var labelValues = new LabelsValuesString();
            labelValues.AddLabelValue("User input time", pd.UserInputDateTime);
            labelValues.AddLabelValue("ActionType", pd.ActionType.ToString());
            labelValues.AddLabelValue("Elapsed", pd.ElapsedMs.ToString());

            // The null-conditional ToString passes null for a missing value. Concatenation turns
            // that null into an empty cell, which keeps the columns aligned.
            labelValues.AddLabelValue("OrderNumber", pd.OrderNumber?.ToString());
            labelValues.AddLabelValue("ViewUserAction", pd.ViewUserAction);
            labelValues.AddLabelValue("ControllerAction", pd.ControllerUserAction);
            labelValues.AddLabelValue("IsEmployeeFoodMode", pd.IsEmployeeFoodMode);
            labelValues.AddLabelValue("IsStornoProductMode", pd.IsStornoProductMode);
            labelValues.AddLabelValue("IsDeliveryMode", pd.IsDeliveryMode);
            labelValues.AddLabelValue("ModalAction", pd.ModalAction);
            labelValues.AddLabelValue("PluginCallResult", pd.PluginCallResult);

            labelValues.AddLabelValue("LastRender Ms", pd.LastRenderMs?.ToString());
            labelValues.AddLabelValue("LastRender Proc Ms", pd.LastRenderProcMs?.ToString());

            labelValues.AddLabelValue("Summary Time Ms", pd.SummaryTime.ToString());

            labelValues.AddLabelValue("StatCount", pd.Stats.Count.ToString());
            labelValues.AddLabelValue("StatMin", pd.Stats.Min.ToString());
            labelValues.AddLabelValue("StatAvg", pd.Stats.Avg.ToString());
            labelValues.AddLabelValue("StatMedian", pd.Stats.Median.ToString());
            labelValues.AddLabelValue("StatMax", pd.Stats.Max.ToString());

            Logger?.Debug(labelValues.GetString());
        }
    }

    /// <summary>
    /// Builds the label row and the value row side by side, one pair per AddLabelValue call.
    /// </summary>
    public class LabelsValuesString
    {
        private string __LablesString;
        private string __ValuesString;

        public LabelsValuesString()
        {
            // The label string starts with a separator and the value string doesn't, so exactly
            // one separator sits where they join. Example: pairs (A, 1) and (B, 2) give
            // ";A;B;1;2;".
            this.__LablesString = ";";
            this.__ValuesString = "";
        }

        public void AddLabelValue(string label, string value)
        {
            this.__LablesString += label + ";";
            this.__ValuesString += value + ";";
        }

        public string GetString()
        {
            return this.__LablesString + this.__ValuesString;
        }

    }
}
