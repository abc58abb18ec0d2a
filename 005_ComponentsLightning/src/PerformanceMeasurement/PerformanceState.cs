/*
 * Holds the data of one measured user action. Most setters are write-once: text values accept the
 * first non-blank value, and the input time, finish time, render info and plugin result accept the
 * first value given. Later calls leave them unchanged. ActionType follows a small transition table
 * instead, AgentModelUpdated can only be raised, and the three mode flags are plain settable
 * properties.
 */
using System;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace ComponentsLightning.PerformanceMeasurement
{
    public class PerformanceState {
        private readonly object locker = new object();

        public PerformanceState() {
            this.ViewUserAction = null;
            this.ModalAction = null;

            this.OrderNumber = null;

            this.ControllerUserAction = null;
            this.UserInputDateTime = null;
            this.LastRenderingLastedMs = null;
            this.LastRenderingProcTimeMs = null;

            this.FinishTime = null;

            // Unknown is the only type that SetType will replace with any value.
            this.ActionType = PerformanceActionType.Unknown;

            this.AgentModelUpdated = false;

            this.PluginCallResult = null;


            this.IsEmployeeFoodMode = false;
            this.IsStornoProductMode = false;
            this.IsDeliveryMode = false;
        }

        public string ViewUserAction { get; private set; }

        public string ModalAction { get; private set; }

        public string OrderNumber { get; private set; }

        public string ControllerUserAction { get; private set; }

        public string UserInput { get; private set; }

        public PerformanceActionType ActionType { get; private set; }

        public DateTime? UserInputDateTime { get; private set; }

        public bool AgentModelUpdated { get; private set; }

        public CommandResultTypes? PluginCallResult { get; private set; }

        public int? LastRenderingLastedMs { get; private set; }

        public int? LastRenderingProcTimeMs { get; private set; }

        public DateTime? FinishTime { get; private set; }

        public bool IsEmployeeFoodMode { get; set; }

        public bool IsStornoProductMode { get; set; }

        public bool IsDeliveryMode { get; set; }

        /// <summary>
        /// Keeps the first non-blank controller action; see GetIfOldEmptyAndNewNotEmpty.
        /// </summary>
        public void SetUserAction(string controllerUserAction) {
            this.ControllerUserAction = GetIfOldEmptyAndNewNotEmpty(this.ControllerUserAction, controllerUserAction);
        }

        public void SetViewUserAction(string viewUserAction) {
            this.ViewUserAction = GetIfOldEmptyAndNewNotEmpty(this.ViewUserAction, viewUserAction);
        }

        /// <summary>
        /// The first input wins: once a time is set, later calls are ignored for both text and
        /// time.
        /// </summary>
        public void SetUserInput(string text, DateTime inputDateTime) {
            if (this.UserInputDateTime.HasValue == false) {
                this.UserInput = text;
                this.UserInputDateTime = inputDateTime;
            }
        }


        /// <summary>
        /// Transitions: Unknown takes any type, AddQR may become AddQRError, and NotFirstProduct
        /// may become FirstProductInOrder. Any other request is ignored; for example, AddQR
        /// followed by FirstProductInOrder stays AddQR.
        /// </summary>
        public void SetType(PerformanceActionType type) {
            if (this.ActionType == PerformanceActionType.Unknown) {
                this.ActionType = type;
                return;
            }

            if (this.ActionType == PerformanceActionType.AddQR && type == PerformanceActionType.AddQRError) {
                this.ActionType = type;
                return;
            }

            if (this.ActionType == PerformanceActionType.NotFirstProduct && type == PerformanceActionType.FirstProductInOrder) {
                this.ActionType = PerformanceActionType.FirstProductInOrder;
            }
        }

        public void SetOrderNumber(string orderNumber) {
            this.OrderNumber = GetIfOldEmptyAndNewNotEmpty(this.OrderNumber, orderNumber);
        }

        public void SetModalAction(string modalUserAction) {
            this.ModalAction = GetIfOldEmptyAndNewNotEmpty(this.ModalAction, modalUserAction);
        }

        /// <summary>
        /// Repeat calls have no further effect. Nothing in this class clears the flag; only a new
        /// instance starts false.
        /// </summary>
        public void SetAgentModelUpdated() {
            this.AgentModelUpdated = true;
        }

        /// <summary>
        /// Both values are gated on the lasted time alone and are stored together from the first
        /// call.
        /// </summary>
        internal void SetRenderInfo(int lastRenderingLastedMs, int lastRenderingProcTimeMs) {
            if (this.LastRenderingLastedMs.HasValue == false) {
                this.LastRenderingLastedMs = lastRenderingLastedMs;
                this.LastRenderingProcTimeMs = lastRenderingProcTimeMs;
            }
        }

        internal void SetFinishTime(DateTime finishTime) {
            if (this.FinishTime.HasValue == false) {
                this.FinishTime = finishTime;
            }
        }

        internal void SetPluginCallResult(CommandResultTypes commandResultType)
        {
            if (this.PluginCallResult.HasValue == false) {
                this.PluginCallResult = commandResultType;
            }
        }

        /// <summary>
        /// Returns newVal only when oldVal is null or whitespace and newVal isn't. Examples: null
        /// and "Pay" give "Pay", "Pay" and "Back" give "Pay", and null and " " give null.
        /// </summary>
        private string GetIfOldEmptyAndNewNotEmpty(string oldVal, string newVal) {
            return string.IsNullOrWhiteSpace(oldVal) && string.IsNullOrWhiteSpace(newVal) == false
                ? newVal
                : oldVal;
        }
            
    }
}
