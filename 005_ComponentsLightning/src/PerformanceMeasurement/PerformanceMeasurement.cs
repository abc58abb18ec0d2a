/*
 * Measures the latency of one user action at a time through a shared instance created on first
 * access. A new user input opens a measurement with a fresh PerformanceState, and the other public
 * calls record finish time, render timing, order number, actions and plugin result into it. The
 * next user input closes the measurement, but only once the agent model has been marked updated.
 * LogAndStop then computes the elapsed and summary times, adds them to the per-type statistics and
 * writes both the plain and the table log. It also clears the running flag, so that same input
 * opens the next measurement. Every public call except SetSettings runs through TryCatchIfEnabled.
 */
using System;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using ComponentsLightning.PerformanceMeasurement.Logging;
using NLog;

namespace ComponentsLightning.PerformanceMeasurement {
    public class PerformanceMeasurement {
        /// <summary>
        /// Backing field for Current; it stays null until first access.
        /// </summary>
        private static PerformanceMeasurement performanceMeasurement = null;

        private readonly PerformanceStatistics statistics;

        private static readonly Logger PerfLogger = LogManager.GetLogger("Performance");

        private readonly PerformancePlainLogger perfPlainLogger;

        private readonly PerformanceTableLogger perfTableLogger;

        /// <summary>
        /// True between the input that opens a measurement and LogAndStop or
        /// ControllerComponentActionInvalid. While it is false, setters still write into the last
        /// state object, and those values are dropped when the next input replaces it.
        /// </summary>
        private bool isRunningMeasurement;

        /// <summary>
        /// State of the current or most recently finished measurement. It is replaced, never
        /// cleared, when a new measurement starts.
        /// </summary>
        private PerformanceState performanceState;

        public static PerformanceMeasurement Current {
            get {
                // Created on first read and then reused, so every caller shares one statistics
                // store and one running measurement.
                if (performanceMeasurement == null) {
                    performanceMeasurement = new PerformanceMeasurement();
                }
                return performanceMeasurement;
            }
        }

        public bool Enabled { get; private set; }

        private PerformanceMeasurement() {
            this.Enabled = true;

            this.perfPlainLogger = new PerformancePlainLogger(PerfLogger);

            this.perfTableLogger = new PerformanceTableLogger();

            this.performanceState = new PerformanceState();

            this.statistics = new PerformanceStatistics();

            this.isRunningMeasurement = false;

            // Leaves the instance idle, so the first user input opens the first measurement.
            this.ResetAndStop();
        }
        
        public void LogMeasurementAndRecordNewUserInput(string text, DateTime inputDateTime) {
            TryCatchIfEnabled(() => {
                PerfLogger.Debug($"LogMeasurementAndRecordNewUserInput, text={text}, inputDT={inputDateTime.ToString("yyyy-MM-dd HH:mm:ss.fff")}, isRunningMeasure={this.isRunningMeasurement}");
                // Three cases. Running with the model updated closes the old measurement, then
                // falls through to open a new one with this input. Running without the update
                // leaves the old measurement open and ignores this input's text and time, because
                // the start branch below is skipped. Idle opens a measurement with this input.
                if (this.isRunningMeasurement && this.performanceState.AgentModelUpdated == true) {
                    this.LogAndStop("New action");
                }
                else if (this.isRunningMeasurement && this.performanceState.AgentModelUpdated == false) {
                    PerfLogger.Debug($"Skipping, agentModelUpdated == false");
                }

                if (!this.isRunningMeasurement) {
                    this.isRunningMeasurement = true;
                    // A fresh state resets every write-once field and the AgentModelUpdated flag,
                    // so values from the previous measurement can't leak in.
                    this.performanceState = new PerformanceState();
                    this.performanceState.SetUserInput(text, inputDateTime);
                }
            });
        }

        public void FinishMainMeasurement(DateTime finishDateTime) {
            TryCatchIfEnabled(() => {
                PerfLogger.Debug("FinishMainMeasurement, finishDT=" + finishDateTime.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                // Only the first finish time of a measurement is kept; PerformanceState ignores
                // later calls.
                this.performanceState.SetFinishTime(finishDateTime);
            });
        }

        private void LogAndStop(string stoppedAfterAction) {
            // Elapsed is -1 when either time is missing. Example: input at 12:00:00.000 and finish
            // at 12:00:00.350 give 350.
            var elapsedMs = (this.performanceState.FinishTime.HasValue == false || this.performanceState.UserInputDateTime.HasValue == false) ? -1 : (int)(this.performanceState.FinishTime.Value - this.performanceState.UserInputDateTime.Value).TotalMilliseconds;

            // The record is added before the stats are read, so the stats include this measurement
            // unless AddRecord dropped it for a negative total.
            this.statistics.AddRecord(this.performanceState.ActionType, elapsedMs, this.performanceState.LastRenderingLastedMs);
            var stats = this.statistics.GetStats(this.performanceState.ActionType);

            // Absent values become strings: empty strings for a missing time, order, action or
            // render figure, and "NULL" for a missing plugin result. SummaryTime adds the render
            // duration only when it is positive, so elapsed 350 and render 120 give 470, the same
            // total AddRecord stores.
            var logData = new PerfLogData {
                Stats = stats,
                ElapsedMs = elapsedMs,
                UserInputDateTime = this.performanceState.UserInputDateTime == null ? string.Empty : this.performanceState.UserInputDateTime.Value.ToString("yyyy-MM-dd HH:mm:ss.fff"),
                ActionType = this.performanceState.ActionType,
                StoppedAfterAction = stoppedAfterAction,
                OrderNumber = this.performanceState.OrderNumber ?? "",
                ViewUserAction = this.performanceState.ViewUserAction ?? "",
                ControllerUserAction = this.performanceState.ControllerUserAction ?? "",
                IsEmployeeFoodMode = this.performanceState.IsEmployeeFoodMode.ToString(),
                IsStornoProductMode = this.performanceState.IsStornoProductMode.ToString(),
                IsDeliveryMode = this.performanceState.IsDeliveryMode.ToString(),
                PluginCallResult = this.performanceState.PluginCallResult == null ? "NULL" : this.performanceState.PluginCallResult.Value.ToString(),
                ModalAction = this.performanceState.ModalAction ?? "",
                LastRenderMs = ((this.performanceState.LastRenderingLastedMs == null) ? "" : this.performanceState.LastRenderingLastedMs.ToString())!,
                LastRenderProcMs = ((this.performanceState.LastRenderingProcTimeMs == null) ? "" : this.performanceState.LastRenderingProcTimeMs.ToString())!,
                SummaryTime = ((this.performanceState.LastRenderingLastedMs == null || this.performanceState.LastRenderingLastedMs.Value <= 0) ? elapsedMs : elapsedMs + this.performanceState.LastRenderingLastedMs.Value),
            };

            this.perfPlainLogger.Log(logData);
            this.perfTableLogger.Log(logData);

            // Only the running flag is cleared here; the state object survives until the next
            // input replaces it.
            this.ResetAndStop();
        }

        private void ResetAndStop(){
            this.isRunningMeasurement = false;
        }

        /// <summary>
        /// When disabled, the action is skipped entirely. When enabled, any exception is logged and
        /// swallowed, so measurement failures never reach the caller.
        /// </summary>
        private void TryCatchIfEnabled(System.Action action) {
            if (this.Enabled) {
                try {
                    action();
                }
                catch (Exception ex) {
                    PerfLogger?.Error(ex);
                }
            }
        }

        /// <summary>
        /// Abandons the running measurement without logging or recording statistics; the next input
        /// starts over with a new state.
        /// </summary>
        public void ControllerComponentActionInvalid(string controllerUserAction) {
            TryCatchIfEnabled(() => {
                PerfLogger.Debug($"ControllerComponentActionInvalid, contUsAct=" + controllerUserAction);
                this.ResetAndStop();
            });
        }

        public void SetViewUserAction(string userAction) {
            TryCatchIfEnabled(() => {
                PerfLogger.Debug($"SetViewUserAction, userAct=" + userAction);
                this.performanceState.SetViewUserAction(userAction);
            });
        }

        public void SetOrderNumber(string orderNumber) {
            TryCatchIfEnabled(() => {
                PerfLogger.Debug($"SetOrderNumber, orderNumber=" + orderNumber);
                this.performanceState.SetOrderNumber(orderNumber);
            });
        }

        public void SetModalAction(string modalUserAction) {
            TryCatchIfEnabled(() => {
                PerfLogger.Debug($"SetModalAction, modalUserAction=" + modalUserAction);
                this.performanceState.SetModalAction(modalUserAction);
            });
        }

        /// <summary>
        /// Marks the state so that the next user input is allowed to close this measurement.
        /// </summary>
        public void AgentModelUpdated() {
            TryCatchIfEnabled(() => {
                PerfLogger.Debug($"AgentModelUpdated");
                this.performanceState.SetAgentModelUpdated();
            });

        }

        public void SetLastRenderInfo(DateTime lastRenderingStarted, int lastRenderingLastedMs, int lastRenderingProcTimeMs) {
            TryCatchIfEnabled(() => {
                PerfLogger.Debug($"SetLastPrerenderInfo. lastRendStart={lastRenderingStarted.ToString("yyyy-MM-dd HH:mm:ss.fff")}, lastRendLast={lastRenderingLastedMs}, lastProc={lastRenderingProcTimeMs}");
                // Only the first render report of a measurement is kept.
                this.performanceState.SetRenderInfo(lastRenderingLastedMs, lastRenderingProcTimeMs);
            });
        }

        /// <summary>
        /// Can only turn logging off; nothing here turns it back on, so once disabled every guarded
        /// call does nothing. SystemLoadLogEnabled only produces an info message here. This method
        /// is not wrapped by TryCatchIfEnabled, so exceptions raised while reading settings reach
        /// the caller.
        /// </summary>
        public void SetSettings(ISettings settings) {
            if (settings.Common.PerformanceLogEnabled == false) {
                this.Enabled = false;
                PerfLogger?.Info("Performance log disabled");
            }
            else {
                if (settings.Common.SystemLoadLogEnabled == false) {
                    PerfLogger?.Info("Performance system load log disabled");
                }
            }
        }

        public void SetPluginCallResult(CommandResultTypes commandResultType) {
            TryCatchIfEnabled(() => {
                PerfLogger.Debug($"SetPluginCallResult, commandResultType={commandResultType}");
                // Only the first plugin result is stored, but the type check below uses the value
                // passed in this call.
                this.performanceState.SetPluginCallResult(commandResultType);

                // An AddQR action whose plugin result is anything but Ok is recorded as
                // AddQRError instead.
                if (performanceState.ActionType == PerformanceActionType.AddQR && commandResultType != CommandResultTypes.Ok) {
                    this.performanceState.SetType(PerformanceActionType.AddQRError);
                }
            });
        }
    }
}
