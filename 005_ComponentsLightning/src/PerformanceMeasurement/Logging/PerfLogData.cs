/*
 * One performance log record holding timing numbers, aggregate stats for an action type and
 * descriptive fields kept as strings. As a struct, it is copied on assignment.
 */
namespace ComponentsLightning.PerformanceMeasurement.Logging;

public struct PerfLogData
{
    internal PerformanceMinMaxAverage Stats;
    internal int ElapsedMs;
    internal int SummaryTime;
    internal string UserInputDateTime;

    internal PerformanceActionType ActionType;
    internal string StoppedAfterAction;
    internal string OrderNumber;
    internal string ViewUserAction;
    internal string ControllerUserAction;
    internal string ModalAction;
    internal string LastRenderMs;
    internal string LastRenderProcMs;
    internal string PluginCallResult;
    internal string IsEmployeeFoodMode;
    internal string IsStornoProductMode;
    internal string IsDeliveryMode;
}
