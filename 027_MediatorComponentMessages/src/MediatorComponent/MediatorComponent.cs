using System;
using System.Collections.Generic;
using ComponentBase;
using Entities.Models;
using InterComponentContracts.Datas;
using InterComponentContracts.Dto;
using InterComponentContracts.Dto.Order;
using MediatorComponent.Messages;
using NLog;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Dto;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Configuration.Models;

namespace MediatorComponent
{
    /// <summary>
    /// Компонент служит для порядка отправки данных
    /// </summary>
    public class MediatorComponent : Component
    {
        /// <summary>
        /// Stage tracker shared with the rest of startup. Conditions read stage statuses from it,
        /// actions mark stages InProgress, Completed, CompletedWithWarning or Failed, and
        /// IsAllStagesCompleted decides when startup is over.
        /// </summary>
        private readonly CashTerminalDependencyTracker initTracker;
        
        /// <summary>
        /// Refresh cycle of a cached data set: a change notification moves Updated to NeedToUpdate,
        /// requesting the fetch gives Updating, and the result gives Updated again. A change
        /// arriving during Updating becomes NeedToUpdateAfterUpdating, which the result turns back
        /// into NeedToUpdate so that a second fetch follows. Updated is the zero value, so a new
        /// instance starts there.
        /// </summary>
        private enum CacheStates
        {
            Updated,
            NeedToUpdate,
            Updating,
            NeedToUpdateAfterUpdating
        }

        /// <summary>
        /// Downloaded is the zero value and the starting point. A ConfigUpdate notification gives
        /// NeedToDownload, requesting the download gives Downloading, and any download result,
        /// successful or not, returns to Downloaded.
        /// </summary>
        private enum ConfigurationStates
        {
            Downloaded,
            NeedToDownload,
            Downloading
        }

        /// <summary>
        /// Kept after construction so the config check stage can be marked again after the tracker
        /// is reset on loss of the main terminal.
        /// </summary>
        private readonly ConfigurationValidationResult validationResults;
        /// <summary>
        /// Values 0 to 2 are the startup states. The ComponentState setter compares values
        /// numerically and logs only for these.
        /// </summary>
        private enum States
        {
            StartMailHealthCommand = 0,  // состояние при стартеста внешнего параметра входа для MailComponent.   
            WaitMainTerminal = 1,  // состояние ожидания результата от подключения к основному кассовому терминалу.
            WaitForStartInitDependency = 2, // состояние ожидания инициализации зависимостей.
            StartModelNotifier = 3,  // состояние при старте внешнего параметра входа для ModelNotifierComponent.
            Waiting = 5, // состояние, при котором компонент ожидает потверждения о выполнении отправки данных.
            SendCommand = 6, // состояние отправки команды.
            SendResult = 7, // состояние отправки ответа на команду.
            SendNotification = 8, // состояние отправки уведомления.
        }

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// True from sending a health result until its processed acknowledgement. While it is set,
        /// InputMailHealthCommandCondition is false, so no new health command is accepted.
        /// </summary>
        private bool healthResultSending;

        /// <summary>
        /// True from sending a notification until InputMailContentProcessedAction. While it is set,
        /// SendNotification queues new notifications instead of switching state, and
        /// SetWaitingState does not release the buffer.
        /// </summary>
        private bool mailContentSending;
        /// <summary>
        /// FIFO buffer of notifications that arrived while one was in flight. SetWaitingState takes
        /// entry 0 and removes it, so queued notifications go out in arrival order, one per
        /// acknowledgement.
        /// </summary>
        private readonly List<(string mailContent, OrderDto notificationOrderData)> mailContentsList = new();
        private readonly CashConfiguration configuration;

        /// <summary>
        /// Set by SetNextComponentState once the tracker reports all stages completed. While it is
        /// false, the cache conditions are driven by tracker stages; once it is true, they are
        /// driven by the cache states in Waiting, and every init condition returns false. It is
        /// cleared again when the main terminal is lost.
        /// </summary>
        private bool isAllDependencyReady;
        /// <summary>
        /// Keeps the model notifier start to once per InitComponent. It is not cleared on main
        /// terminal loss, so a later re-initialization goes from SetNextComponentState straight to
        /// Waiting.
        /// </summary>
        private bool isModelNotifierComponentWasStarted;

        private States componentState;

        /// <summary>
        /// The setter logs only for states below StartModelNotifier. In that case the logged caller
        /// is this property's name, because CallerMemberName reports the member the call is made
        /// from.
        /// </summary>
        private States ComponentState
        {
            get => this.componentState;
            set
            {
                this.componentState = value;
                if (value < States.StartModelNotifier)
                {
                    this.LogNextState();
                }
            }
        }

        /// <summary>
        /// Health text buffer. InputMailHealthCommandAction appends to it, a non-empty value
        /// enables SendMailHealthResultContentCondition, and sending clears it.
        /// </summary>
        public string HealthCommand { get; set; } = string.Empty;

        public string Command { get; set; } = string.Empty;

        /// <summary>
        /// Text of the current notification in the form "&lt;type&gt; &lt;payload&gt;", with the
        /// type before the first space. The rebroadcasts of cache and configuration updates are
        /// also built here before SendNotification runs.
        /// </summary>
        public string MailContent { get; set; } = string.Empty;

        /// <summary>
        /// Serialized CommandResult of the last call. InputCallResultAction may replace it with an
        /// enriched version before it is forwarded.
        /// </summary>
        public string MailResultContent { get; set; } = string.Empty;

        /// <summary>
        /// Travels together with MailContent: both are queued as one tuple and restored together by
        /// SetWaitingState.
        /// </summary>
        public OrderDto NotificationOrderData { get; set; }

        /// <summary>
        /// Serialized stop list. It is rebroadcast after a stop list fetch and deserialized into
        /// the StopList of GetInitialData results.
        /// </summary>
        public string CacheStopList { get; set; } = string.Empty;

        private CacheStates CacheStopListState { get; set; }

        /// <summary>
        /// Serialized products and combos data. It is rebroadcast after a product fetch and
        /// deserialized into GetInitialData results.
        /// </summary>
        public string CacheProduct { get; set; } = string.Empty;

        private CacheStates CacheProductState { get; set; }

        private ConfigurationStates ConfigurationState { get; set; }

        /// <summary>
        /// Revision number taken from the second space-separated token of the last ConfigUpdate
        /// notification.
        /// </summary>
        public int NewConfigurationId { get; private set; }

        /// <summary>
        /// Read by InputConfigurationDataDownloadResultCommandAction and set to null in its finally
        /// block, so each result is handled once.
        /// </summary>
        public ConfigurationDownloadResult ConfigurationDownloadResult { get; set; }

        /// <summary>
        /// These write-only flags hold the outcome reported for each dependency. The matching
        /// Process...Result method, or GetInitialData enrichment for the KDS balancer, reads them.
        /// </summary>
        public bool IsCustomDataServiceAvailable { private get; set; }

        public bool IsKdsBalancerServiceAvailable { private get; set; }

        public bool IsConfigurationDataComponentInitializedSuccess { private get; set; }

        public bool IsCommandProcessorInitializedSuccess { private get; set; }

        public bool IsCashRegisterAvailable { private get; set; }

        public bool IsMainTerminalAvailable { private get; set; }

        /// <summary>
        /// Registers only the messages this configuration needs. Main terminal waiting is added
        /// when this is not the main terminal, cash register init when a register is configured,
        /// the configuration data path behind its feature flag, and KDS balancer waiting behind
        /// multi kitchen. All other messages are always added.
        /// </summary>
        public MediatorComponent(
            CashConfiguration configuration,
            Settings settings,
            CashTerminalDependencyTracker initTracker,
            ConfigurationValidationResult validationResults)
        {
            this.configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
            this.initTracker = initTracker;
            this.validationResults = validationResults ?? throw new ArgumentNullException(nameof(validationResults));

            if (!configuration.IsMainCashTerminal)
            {
                this.Messages.Add(new WaitMainTerminalOutMsg(this));
                this.Messages.Add(new MainTerminalWaitIsOverInpMsg(this));
            }

            if (configuration.IsConfigWithCashRegister)
            {
                this.Messages.Add(new CashRegisterInitIsOverInpMsg(this));
                this.Messages.Add(new InitCashRegisterOutMsg(this));
            }
            
            if (settings.PluginSettings.LightningConfigManagerFeatureEnabled)
            {
                this.Messages.Add(new InitConfigurationDataComponentOutMsg(this));
                this.Messages.Add(new OutputConfigurationDataDownloadMessage(this));
                this.Messages.Add(new InputConfigurationDataDownloadResultMessage(this));
                this.Messages.Add(new ConfigurationDataComponentInitIsOverInpMsg(this));
            }

            this.Messages.Add(new OutputModelNotifierStartMessage(this));

            this.Messages.Add(new InputMailCommandMessage(this));
            this.Messages.Add(new InitCommandProcessorOutMsg(this));
            this.Messages.Add(new CommandProcessorInitIsOverInpMsg(this));

            this.Messages.Add(new OutputCallModelMessage(this));
            this.Messages.Add(new InputCallResultMessage(this));

            this.Messages.Add(new OutputMailResultContentMessage(this));

            this.Messages.Add(new InputNotificationMessage(this));
            this.Messages.Add(new OutputMailContentMessage(this));
            this.Messages.Add(new InputMailContentProcessedMessage(this));

            this.Messages.Add(new InputResultStopListCacheMessage(this));
            this.Messages.Add(new OutputUpdateStopListCacheMessage(this));

            this.Messages.Add(new InputResultProductCacheMessage(this));
            this.Messages.Add(new OutputUpdateProductCacheMessage(this));

            this.Messages.Add(new OutputMailHealthCommandStartMessage(this));
            this.Messages.Add(new InputMailHealthCommandMessage(this));
            this.Messages.Add(new OutputMailHealthResultMessage(this));
            this.Messages.Add(new InputMailHealthResultProcessedMessage(this));

            this.Messages.Add(new WaitCustomDataServiceOutMsg(this));

            this.Messages.Add(new CustomDataServiceWaitIsOverInpMsg(this));

            if (settings.PluginSettings.MultiKitchenEnabled)
            {
                this.Messages.Add(new WaitKdsBalancerOutMsg(this));

                this.Messages.Add(new KdsBalancerWaitIsOverInpMsg(this));
            }

            // The config check stage is settled here, before InitComponent runs, so it is already
            // Failed or Completed when startup begins.
            this.MarkConfigCheckStage(validationResults);
        }

        /// <summary>
        /// Returns to the first startup state and clears the flags. The cache and configuration
        /// states and the notification buffer are left as they are.
        /// </summary>
        public override void InitComponent()
        {
            this.ComponentState = States.StartMailHealthCommand;

            this.healthResultSending = false;

            this.mailContentSending = false;

            this.isAllDependencyReady = false;
            this.isModelNotifierComponentWasStarted = false;
        }

        /// <summary>
        /// Trace-logs the current state together with the calling member's name, which
        /// CallerMemberName supplies when no argument is passed.
        /// </summary>
        private void LogNextState([System.Runtime.CompilerServices.CallerMemberName] string caller = null)
        {
            Logger.Trace("Current state is: {@CurrentState}. Caller member name: {@Caller}.", this.ComponentState, caller);
        }

        #region OutputModelNotifierStartMessage

        /// <summary>
        /// True at most once per InitComponent. After the start the flag keeps this false, and
        /// SetNextComponentState never picks StartModelNotifier again.
        /// </summary>
        public bool OutputModelNotifierStartCondition()
        {
            return this.ComponentState == States.StartModelNotifier && !this.isModelNotifierComponentWasStarted;
        }

        /// <summary>
        /// This is the second call into SetNextComponentState. With the flag now set it takes the
        /// SetWaitingState branch, so the component reaches Waiting, or SendNotification if
        /// notifications were buffered.
        /// </summary>
        public void OutputModelNotifierStartAction()
        {
            this.isModelNotifierComponentWasStarted = true;

            this.SetNextComponentState();
        }

        #endregion
        #region OutputMailHealthCommandStartMessage

        public bool OutputMailHealthCommandStartCondition()
        {
            return this.ComponentState == States.StartMailHealthCommand;
        }

        public void OutputMailHealthCommandStartAction()
        {
            Logger.Trace("Start message to {0} was send.", "MailHealthCommandComponent");

            // A main terminal skips directly to dependency startup; any other terminal first waits
            // for the main terminal result.
            this.ComponentState = this.configuration.IsMainCashTerminal ? States.WaitForStartInitDependency : States.WaitMainTerminal;

            this.LogNextState();
        }

        #endregion

        #region InputMailCommandMessage

        public bool InputMailCommandCondition()
        {
            return this.ComponentState == States.Waiting;
        }

        /// <summary>
        /// Leaving Waiting blocks further commands, notifications and call results, because their
        /// conditions all require Waiting, until the command has been forwarded.
        /// </summary>
        public void InputMailCommandAction()
        {
            this.ComponentState = States.SendCommand;
        }

        #endregion
        #region OutputCallModelMessage

        public bool OutputCallModelCondition()
        {
            return this.ComponentState == States.SendCommand;
        }

        /// <summary>
        /// Back to Waiting so the call result can be accepted; a buffered notification may be
        /// released here first.
        /// </summary>
        public void OutputCallModelAction()
        {
            this.SetWaitingState();
        }

        #endregion

        #region InputCallResultMessage

        public bool InputCallResultCondition()
        {
            return this.ComponentState == States.Waiting;
        }

        /// <summary>
        /// The state changes before parsing, so the result is still forwarded, unchanged, if
        /// deserialization throws; the catch only logs. An empty or whitespace result is forwarded
        /// as it is, with a warning.
        /// </summary>
        public void InputCallResultAction()
        {
            this.ComponentState = States.SendResult;
            try
            {
                if (!string.IsNullOrWhiteSpace(this.MailResultContent))
                {
                    var commandResult = XmlSerializerHelper.Deserialize<CommandResult>(this.MailResultContent);
                    if (!string.IsNullOrWhiteSpace(commandResult.CommandName))
                    {
                        // Only GetInitialData results are enriched. The nested value gets the
                        // current stop list and product caches plus the KDS balancer flag, and is
                        // passed to Ok, after which the whole result is reserialized into
                        // MailResultContent. Results for any other command name pass through
                        // unchanged.
                        if (commandResult?.CommandName == "GetInitialData")
                        {
                            var initialData = XmlSerializerHelper.Deserialize<GetInitialDataCommandResult>(commandResult.Value);
                            initialData.StopList = XmlSerializerHelper.Deserialize<List<StoppedProductAndSizeDto>>(this.CacheStopList);
                            initialData.ProductsAndCombosData = XmlSerializerHelper.Deserialize<ProductsWithCombosData>(this.CacheProduct);
                            initialData.IsKdsBalancerAvailable = this.IsKdsBalancerServiceAvailable;
                            commandResult.Ok(XmlSerializerHelper.Serialize(initialData));
                            this.MailResultContent = XmlSerializerHelper.Serialize(commandResult);
                        }
                    }
                    else
                    {
                        Logger.Warn("Invalid command result");
                    }
                }
                else
                {
                    Logger.Warn("Mail result is null.");
                }
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }
        }

        #endregion
        #region OutputMailContentMessage

        public bool SendMailContentCondition()
        {
            return this.ComponentState == States.SendNotification;
        }

        public void SendMailContentAction()
        {
            // Set before SetWaitingState so that the call does not release the next buffered
            // notification at once; the next one waits for the processed acknowledgement.
            this.mailContentSending = true;

            this.SetWaitingState();
        }

        #endregion
        #region InputMailContentProcessedMessage

        /// <summary>
        /// Acknowledgement of a sent notification. The next buffered entry is released here only if
        /// the component is idle in Waiting; otherwise a later SetWaitingState call picks it up.
        /// </summary>
        public void InputMailContentProcessedAction()
        {
            this.mailContentSending = false;
            if (this.ComponentState == States.Waiting)
            {
                this.SetWaitingState();
            }
        }

        #endregion

        #region OutputMailResultContentMessage

        public bool SendMailResultContentCondition()
        {
            return this.ComponentState == States.SendResult;
        }

        /// <summary>
        /// Returns to Waiting after forwarding the result, releasing a buffered notification if
        /// none is in flight.
        /// </summary>
        public void SendMailResultContentAction()
        {
            this.SetWaitingState();
        }

        #endregion

        #region InputNotificationMessage

        public bool InputNotificationCondition()
        {
            return this.ComponentState == States.Waiting;
        }

        /// <summary>
        /// Callers set MailContent first. The notification is sent now by switching to
        /// SendNotification, or queued with its order data while another is unacknowledged.
        /// </summary>
        private void SendNotification()
        {
            if (this.mailContentSending)
            {
                this.mailContentsList.Add((this.MailContent, this.NotificationOrderData));
            }
            else
            {
                this.ComponentState = States.SendNotification;
            }
        }

        /// <summary>
        /// The type is the text before the first space. Stop list, product and configuration
        /// notifications are not forwarded directly: they only mark the matching cache or
        /// configuration as stale, and the later fetch or download result is sent out instead. Any
        /// other type is forwarded, and text without a space is logged and dropped.
        /// </summary>
        public void InputNotificationAction()
        {
            var indexOfSeparator = this.MailContent.IndexOf(' ');
            if (indexOfSeparator != -1)
            {
                var typeOfNotification = this.MailContent.Substring(0, indexOfSeparator);
                switch (typeOfNotification)
                {
                    case "StopListProductsRemainingAmountsChanged":
                        // A change during a fetch is remembered as NeedToUpdateAfterUpdating. A
                        // change while NeedToUpdate is already set is absorbed into the pending
                        // fetch.
                        if (this.CacheStopListState == CacheStates.Updated)
                        {
                            this.CacheStopListState = CacheStates.NeedToUpdate;
                        }
                        else if (this.CacheStopListState == CacheStates.Updating)
                        {
                            this.CacheStopListState = CacheStates.NeedToUpdateAfterUpdating;
                        }
                        break;
                    case "ProductChanged":
                        if (this.CacheProductState == CacheStates.Updated)
                        {
                            this.CacheProductState = CacheStates.NeedToUpdate;
                        }
                        else if (this.CacheProductState == CacheStates.Updating)
                        {
                            this.CacheProductState = CacheStates.NeedToUpdateAfterUpdating;
                        }
                        break;
                    // A pending or running download is not marked again, but the revision number
                    // below is still taken from the newest notification.
                    case "ConfigUpdate":
                        if (this.ConfigurationState == ConfigurationStates.Downloaded)
                        {
                            this.ConfigurationState = ConfigurationStates.NeedToDownload;
                        }

                        // For example, "ConfigUpdate 42" splits into "ConfigUpdate" and "42", and
                        // NewConfigurationId becomes 42. int.Parse throws on a non-numeric token,
                        // and nothing in this method catches it.
                        var configUpdate = this.MailContent.Split(' ');
                        this.NewConfigurationId = int.Parse(configUpdate[1]);
                        break;
                    default:
                        this.SendNotification();
                        break;
                }
            }
            else
            {
                Logger.Error("Не удалось выделить тип события.");
            }
        }

        #endregion

        /// <summary>
        /// Common return to Waiting. If no notification is in flight and the buffer holds entries,
        /// the oldest one is restored and the state moves on to SendNotification. For example, with
        /// two notifications queued during a send, the acknowledgement releases the first, and its
        /// own acknowledgement releases the second.
        /// </summary>
        private void SetWaitingState()
        {
            this.ComponentState = States.Waiting;

            if (!this.mailContentSending && this.mailContentsList.Count > 0)
            {
                var notificationData = this.mailContentsList[0];
                this.MailContent = notificationData.mailContent;
                this.NotificationOrderData = notificationData.notificationOrderData;
                this.mailContentsList.RemoveAt(0);
                Logger.Debug("GET FROM BUFFER");
                this.ComponentState = States.SendNotification;
            }
        }

        #region OutputStopListCacheCommand

        /// <summary>
        /// During startup the trigger is the tracker stage still being NotRunning, so the initial
        /// fetch is requested once. After startup the trigger is a NeedToUpdate cache while the
        /// component is Waiting.
        /// </summary>
        public bool OutputStopListCacheCommandCondition()
        {
            if (this.isAllDependencyReady)
            {
                return this.ComponentState == States.Waiting && this.CacheStopListState == CacheStates.NeedToUpdate;
            }
            else
            {
                var componentState = this.initTracker.GetComponentState(InitializableStageId.WaitForInitialStopListCache);
                return this.ComponentState == States.WaitForStartInitDependency && componentState == InitializationStageStatus.NotRunning;
            }
        }

        /// <summary>
        /// The tracker is touched only during startup. The NotRunning check avoids marking a stage
        /// that is already in progress a second time.
        /// </summary>
        public void OutputStopListCacheCommandAction()
        {
            this.CacheStopListState = CacheStates.Updating;
            if (!this.isAllDependencyReady)
            {
                if (this.initTracker.GetComponentState(InitializableStageId.WaitForInitialStopListCache) == InitializationStageStatus.NotRunning)
                {
                    this.initTracker.MarkAsInProgress(InitializableStageId.WaitForInitialStopListCache);
                }
            }
        }

        #endregion
        #region InputStopListCacheResult

        /// <summary>
        /// The result is also accepted in NeedToUpdateAfterUpdating, so a fetch result is not lost
        /// when a change arrived while it was running.
        /// </summary>
        public bool InputStopListCacheResultCondition()
        {
            if (this.isAllDependencyReady)
            {
                return this.ComponentState == States.Waiting 
                    && (this.CacheStopListState == CacheStates.Updating || this.CacheStopListState == CacheStates.NeedToUpdateAfterUpdating);
            }
            else
            {
                var componentState = this.initTracker.GetComponentState(InitializableStageId.WaitForInitialStopListCache);
                return this.ComponentState == States.WaitForStartInitDependency && componentState == InitializationStageStatus.InProgress;
            }
        }

        /// <summary>
        /// During startup the result only completes the tracker stage and may end startup.
        /// Afterwards it is rebroadcast as "StopListProductsRemainingAmountsChanged &lt;cache&gt;",
        /// either sent at once or queued.
        /// </summary>
        public void InputStopListCacheResultAction()
        {
            if (this.ComponentState == States.WaitForStartInitDependency)
            {
                this.initTracker.MarkAsCompleted(InitializableStageId.WaitForInitialStopListCache);
                if (this.initTracker.IsAllStagesCompleted())
                {
                    this.SetNextComponentState();
                }
            }
            else
            {
                this.MailContent = "StopListProductsRemainingAmountsChanged " + this.CacheStopList;
                this.SendNotification();
            }

            // For example, a change arrives mid-fetch (Updating becomes
            // NeedToUpdateAfterUpdating). This result then yields NeedToUpdate, so
            // OutputStopListCacheCommandCondition requests a second fetch that picks up the
            // change.
            if (this.CacheStopListState == CacheStates.Updating)
            {
                this.CacheStopListState = CacheStates.Updated;
            }
            else if (this.CacheStopListState == CacheStates.NeedToUpdateAfterUpdating)
            {
                this.CacheStopListState = CacheStates.NeedToUpdate;
            }
        }

        #endregion

        /// <summary>
        /// Runs when the tracker reports all stages completed, and again after the notifier start.
        /// The first time it goes to StartModelNotifier; once the start is recorded, it goes
        /// through SetWaitingState. In both cases isAllDependencyReady is set after the state
        /// change.
        /// </summary>
        private void SetNextComponentState()
        {
            if (!this.isModelNotifierComponentWasStarted)
            {
                this.ComponentState = States.StartModelNotifier;
            }
            else
            {
                this.SetWaitingState();
            }
            this.isAllDependencyReady = true;
            Logger.Debug("All dependencies have been initialized.");
            this.LogNextState();
        }

        #region OutputProductCacheCommand

        /// <summary>
        /// Same scheme as the stop list cache, using the WaitForInitialProductCache stage and the
        /// CacheProductState field.
        /// </summary>
        public bool OutputProductCacheCommandCondition()
        {
            if (this.isAllDependencyReady)
            {
                return this.ComponentState == States.Waiting && this.CacheProductState == CacheStates.NeedToUpdate;
            }
            else
            {
                var componentState = this.initTracker.GetComponentState(InitializableStageId.WaitForInitialProductCache);
                return this.ComponentState == States.WaitForStartInitDependency && componentState == InitializationStageStatus.NotRunning;
            }
        }

        public void OutputProductCacheCommandAction()
        {
            this.CacheProductState = CacheStates.Updating;
            if (!this.isAllDependencyReady)
            {
                if (this.initTracker.GetComponentState(InitializableStageId.WaitForInitialProductCache) == InitializationStageStatus.NotRunning)
                {
                    this.initTracker.MarkAsInProgress(InitializableStageId.WaitForInitialProductCache);
                }
            }
        }

        #endregion
        #region InputProductCacheResult

        public bool InputProductCacheResultCondition()
        {
            if (this.isAllDependencyReady)
            {
                return this.ComponentState == States.Waiting
                    && (this.CacheProductState == CacheStates.Updating || this.CacheProductState == CacheStates.NeedToUpdateAfterUpdating);
            }
            else
            {
                var componentState = this.initTracker.GetComponentState(InitializableStageId.WaitForInitialProductCache);
                return this.ComponentState == States.WaitForStartInitDependency && componentState == InitializationStageStatus.InProgress;
            }
        }

        /// <summary>
        /// During startup the result completes the product stage; afterwards it is rebroadcast as
        /// "ProductChanged &lt;cache&gt;".
        /// </summary>
        public void InputProductCacheResultAction()
        {
            if (this.ComponentState == States.WaitForStartInitDependency)
            {
                this.initTracker.MarkAsCompleted(InitializableStageId.WaitForInitialProductCache);
                if (this.initTracker.IsAllStagesCompleted())
                {
                    this.SetNextComponentState();
                }
            }
            else
            {
                this.MailContent = "ProductChanged " + this.CacheProduct;
                this.SendNotification();
            }

            // A change that arrived mid-fetch leaves NeedToUpdate here, so another product fetch
            // follows.
            if (this.CacheProductState == CacheStates.Updating)
            {
                this.CacheProductState = CacheStates.Updated;
            }
            else if (this.CacheProductState == CacheStates.NeedToUpdateAfterUpdating)
            {
                this.CacheProductState = CacheStates.NeedToUpdate;
            }
        }

        #endregion

        #region OutputConfigurationDataDownloadCommand

        /// <summary>
        /// Runs only after a ConfigUpdate notification has marked the configuration for download,
        /// and only while the component is idle.
        /// </summary>
        public bool OutputConfigurationDataDownloadCommandCondition()
        {
            return this.ComponentState == States.Waiting 
                && this.ConfigurationState == ConfigurationStates.NeedToDownload;
        }

        public void OutputConfigurationDataDownloadCommandAction()
        {
            this.ConfigurationState = ConfigurationStates.Downloading;
        }
        #endregion
        #region InputConfigurationDataDownloadResult
        /// <summary>
        /// Accepts any result while Waiting, whatever the ConfigurationState.
        /// </summary>
        public bool InputConfigurationDataDownloadResultCondition()
        {
            return this.ComponentState == States.Waiting;
        }

        /// <summary>
        /// A successful download is announced as "ConfigUpdate &lt;revision&gt;", for example
        /// "ConfigUpdate 42" for revision 42; a failed or missing result is logged and skipped. The
        /// finally block always returns the state to Downloaded and clears the result, so the next
        /// ConfigUpdate notification can start another download.
        /// </summary>
        public void InputConfigurationDataDownloadResultCommandAction()
        {
            const string methodName = nameof(InputConfigurationDataDownloadResultCommandAction);
            Logger.TraceMethodStart(methodName);
            try
            {
                Logger.Debug("Configuration download result {@Result}.", this.ConfigurationDownloadResult);
                if (this.ConfigurationDownloadResult?.IsSuccessDownloaded == true)
                {
                    Logger.Info("Try to send notify {0}", "ConfigUpdate");
                    this.MailContent = $"{"ConfigUpdate"} {this.ConfigurationDownloadResult.RevisionNumber.ToString()}";
                    this.SendNotification();
                }
                else
                {
                    Logger.Warn("Notify {0} with id {1} skipped!", 
                        "ConfigUpdate", this.ConfigurationDownloadResult?.RevisionNumber.ToString());
                }
            }
            finally
            {
                this.ConfigurationState = ConfigurationStates.Downloaded;
                this.ConfigurationDownloadResult = null;
            }
            Logger.TraceMethodEnd(methodName);
        }
        #endregion

        #region InputMailHealthCommandMessage

        /// <summary>
        /// Health checks ignore ComponentState, so they are answered during startup as well; only
        /// an unacknowledged health result blocks them.
        /// </summary>
        public bool InputMailHealthCommandCondition()
        {
            return !this.healthResultSending;
        }

        /// <summary>
        /// Appends a space and the tracker's serialized stage status to whatever HealthCommand
        /// already holds. Several commands accepted before one send therefore build up into one
        /// text.
        /// </summary>
        public void InputMailHealthCommandAction()
        {
            this.HealthCommand += " " +
                XmlSerializerHelper.Serialize(this.initTracker.GetCurrentStatus());
        }

        #endregion
        #region OutputMailHealthResultMessage

        public bool SendMailHealthResultContentCondition()
        {
            return !string.IsNullOrEmpty(this.HealthCommand);
        }

        /// <summary>
        /// Marks a result as in flight and clears the text, which also makes
        /// SendMailHealthResultContentCondition false until the next command.
        /// </summary>
        public void SendMailHealthResultContentAction()
        {
            this.healthResultSending = true;
            this.HealthCommand = string.Empty;
        }

        #endregion
        #region InputMailHealthResultProcessedMessage

        /// <summary>
        /// Makes InputMailHealthCommandCondition true again.
        /// </summary>
        public void InputMailHealthResultProcessedAction()
        {
            this.healthResultSending = false;
        }

        #endregion

        #region WaitMainTerminalStatusChangedMsg

        /// <summary>
        /// Marks the main terminal stage InProgress only during startup and only from NotRunning;
        /// repeated calls then have no effect.
        /// </summary>
        public void WaitMainTerminalStatusChangedMsgAction()
        {
            if (!this.isAllDependencyReady)
            {
                if (this.initTracker.GetComponentState(InitializableStageId.WaitingForTheMainTerminal) == InitializationStageStatus.NotRunning)
                {
                    this.initTracker.MarkAsInProgress(InitializableStageId.WaitingForTheMainTerminal);
                }
            }
        }

        #endregion
        #region MainTerminalWaitIsOverMsg

        /// <summary>
        /// Also true in Waiting, so loss of the main terminal is still noticed after startup has
        /// finished.
        /// </summary>
        public bool MainTerminalWaitIsOverMsgCondition()
        {
            return this.ComponentState == States.WaitMainTerminal
                    || this.ComponentState == States.WaitForStartInitDependency
                    || this.ComponentState == States.Waiting;
        }

        /// <summary>
        /// There are four outcomes. Available while the stage is pending means startup goes on.
        /// Unavailable after the stage was Completed means everything is reset and startup starts
        /// over from WaitMainTerminal. Available again after the stage was Completed changes nothing;
        /// anything else marks the stage failed with a timeout message.
        /// </summary>
        public void ProcessMainTerminalWaitIsOverResult()
        {
            var result = this.initTracker.GetComponentState(InitializableStageId.WaitingForTheMainTerminal);
            Logger.Trace("The current status of the main terminal is {0}, with the last component in state {1}.",
                this.IsMainTerminalAvailable.ToString(), result.ToString("G"));

            // Error is accepted as well, so an availability report after an earlier failure still
            // completes the stage.
            if (this.IsMainTerminalAvailable
                && (result == InitializationStageStatus.InProgress || result == InitializationStageStatus.Error))
            {
                this.initTracker.MarkAsCompleted(InitializableStageId.WaitingForTheMainTerminal);
                this.ComponentState = States.WaitForStartInitDependency;

                Logger.Trace("We need to start the initialization process for the other application dependencies.");
            }
            else if (!this.IsMainTerminalAvailable && result == InitializationStageStatus.Completed)
            {
                Logger.Warn("Connection to the main cash register has been lost. Re-initialization is required!");

                // With isAllDependencyReady cleared, every init condition is driven by the tracker
                // again, and the availability flags are cleared so each dependency has to report
                // again. isModelNotifierComponentWasStarted stays set, so a finished
                // re-initialization goes straight to Waiting.
                this.isAllDependencyReady = false;
                this.IsMainTerminalAvailable = false;
                
                this.IsMainTerminalAvailable = false;
                this.IsCommandProcessorInitializedSuccess = false;
                this.IsCustomDataServiceAvailable = false;
                this.IsConfigurationDataComponentInitializedSuccess = false;

                this.initTracker.Reset();

                // Reset is followed by marking the config check from the stored validation result,
                // the same way the constructor does.
                MarkConfigCheckStage(validationResults);

                this.ComponentState = States.WaitMainTerminal;
            }
            else if (result != InitializationStageStatus.Completed)
            {
                // For example, the terminal being unavailable while the stage is InProgress ends
                // up here. A later availability report that finds the stage in Error takes the
                // first branch.
                this.initTracker.MarkAsFailed(InitializableStageId.WaitingForTheMainTerminal, CriticalMessages.MainCashRegisterTimeout);
                
                Logger.Warn("The main terminal state is indeterminate, making processing impossible!");
            }

            this.LogNextState();
        }

        #endregion

        #region InitCashRegisterComponentMsg

        /// <summary>
        /// Starts the cash register stage from NotRunning or Error, so a failed register is asked
        /// again while startup lasts.
        /// </summary>
        public bool InitCashRegisterComponentMsgCondition()
        {
            if (this.isAllDependencyReady)
            {
                return false;
            }
            
            var result = this.initTracker.GetComponentState(InitializableStageId.WaitingCashRegister);
            var nextState = this.ComponentState == States.WaitForStartInitDependency;
            if (nextState)
            {
                nextState = result == InitializationStageStatus.NotRunning || result == InitializationStageStatus.Error;
            }

            return nextState;
        }

        public void InitCashRegisterComponentMsgAction()
        {
            this.initTracker.MarkAsInProgress(InitializableStageId.WaitingCashRegister);
        }

        #endregion
        #region CashRegisterInitIsOverMsg

        /// <summary>
        /// Also accepts Error, so a late reply from the fiscal register can still
        /// complete the stage.
        /// </summary>
        public bool CashRegisterInitIsOverMsgCondition()
        {
            if (this.isAllDependencyReady)
            {
                return false;
            }
            
            var result = this.initTracker.GetComponentState(InitializableStageId.WaitingCashRegister);
            var nextState = this.ComponentState == States.WaitForStartInitDependency;
            if (nextState)
            {
                nextState = result == InitializationStageStatus.InProgress || result == InitializationStageStatus.Error;
            }

            return nextState;
        }

        /// <summary>
        /// Failure marks the stage failed. If the tracker reports it as Error,
        /// InitCashRegisterComponentMsgCondition requests the register again.
        /// </summary>
        public void ProcessCashRegisterInitResult()
        {
            if (this.IsCashRegisterAvailable)
            {
                this.initTracker.MarkAsCompleted(InitializableStageId.WaitingCashRegister);
                if (this.initTracker.IsAllStagesCompleted())
                {
                    this.SetNextComponentState();
                }
            }
            else
            {
                this.initTracker.MarkAsFailed(InitializableStageId.WaitingCashRegister, CriticalMessages.FiscalRegistrarNotResponding);
            }
            this.LogNextState();
        }

        #endregion

        #region InitCommandProcessorComponentMsg

        /// <summary>
        /// The command processor starts only once the custom data service stage is Completed, and
        /// only from NotRunning, so it is not started again after a failure.
        /// </summary>
        public bool InitCommandProcessorComponentMsgCondition()
        {
            if (this.isAllDependencyReady)
            {
                return false;
            }
            
            var result = this.initTracker.GetComponentState(InitializableStageId.WaitForInitialCommandProcessor);
            var resultCustomDataWaiting = this.initTracker.GetComponentState(InitializableStageId.WaitingCustomDataService);
            return this.ComponentState == States.WaitForStartInitDependency &&
                    result == InitializationStageStatus.NotRunning &&
                    resultCustomDataWaiting == InitializationStageStatus.Completed;
        }

        public void InitCommandProcessorComponentMsgAction()
        {
            this.initTracker.MarkAsInProgress(InitializableStageId.WaitForInitialCommandProcessor);
        }

        #endregion
        #region CommandProcessorInitIsOverMsg

        public bool CommandProcessorInitIsOverMsgCondition()
        {
            if (this.isAllDependencyReady)
            {
                return false;
            }
            
            var result = this.initTracker.GetComponentState(InitializableStageId.WaitForInitialCommandProcessor);
            return this.ComponentState == States.WaitForStartInitDependency && result == InitializationStageStatus.InProgress;
        }

        /// <summary>
        /// On failure the stage is marked failed and SetWaitingState moves the component to Waiting
        /// while isAllDependencyReady stays false. The init conditions, which require
        /// WaitForStartInitDependency, then stop being true.
        /// </summary>
        public void ProcessCommandProcessorInitResult()
        {
            if (this.IsCommandProcessorInitializedSuccess)
            {
                this.initTracker.MarkAsCompleted(InitializableStageId.WaitForInitialCommandProcessor);
                if (this.initTracker.IsAllStagesCompleted())
                {
                    this.SetNextComponentState();
                }
            }
            else
            {
                this.initTracker.MarkAsFailed(InitializableStageId.WaitForInitialCommandProcessor, CriticalMessages.CommandControllerNotInitialized);
                this.SetWaitingState();
            }
            this.LogNextState();
        }

        #endregion

        #region WaitLightningConfigurationManager

        /// <summary>
        /// The configuration data stage is started once, from NotRunning, during startup.
        /// </summary>
        public bool WaitLightningConfigurationManagerCondition()
        {
            if (this.isAllDependencyReady)
            {
                return false;
            }
            var result = this.initTracker.GetComponentState(InitializableStageId.WaitForInitialConfigurationData);
            return this.ComponentState == States.WaitForStartInitDependency &&
                   result == InitializationStageStatus.NotRunning;
        }

        public void WaitLightningConfigurationManagerAction()
        {
            this.initTracker.MarkAsInProgress(InitializableStageId.WaitForInitialConfigurationData);
        }

        #endregion
        #region ConfigurationDataComponentInitIsOver

        public bool ConfigurationDataComponentInitIsOverMsgCondition()
        {
            if (this.isAllDependencyReady)
            {
                return false;
            }
            var result = this.initTracker.GetComponentState(InitializableStageId.WaitForInitialConfigurationData);
            return this.ComponentState == States.WaitForStartInitDependency &&
                   result == InitializationStageStatus.InProgress;
        }

        /// <summary>
        /// A failed configuration data init does not block startup: it is completed with a warning,
        /// and completion of all stages is checked either way.
        /// </summary>
        public void ProcessConfigurationDataComponentInitResult()
        {
            if (this.IsConfigurationDataComponentInitializedSuccess)
            {
                this.initTracker.MarkAsCompleted(InitializableStageId.WaitForInitialConfigurationData);
            }
            else
            {
                var message = CriticalMessages.LcmPluginTimeout;
                this.initTracker.MarkAsCompletedWithWarning(InitializableStageId.WaitForInitialConfigurationData, message);
            }

            if (this.initTracker.IsAllStagesCompleted())
            {
                this.SetNextComponentState();
            }
            this.LogNextState();
        }

        #endregion

        #region WaitCustomDataService

        /// <summary>
        /// Retries on Error, so a slow data storage service is asked again instead of
        /// failing at once.
        /// </summary>
        public bool WaitCustomDataServiceMsgCondition()
        {
            if (this.isAllDependencyReady)
            {
                return false;
            }
            var result = this.initTracker.GetComponentState(InitializableStageId.WaitingCustomDataService);
            var nextState = this.ComponentState == States.WaitForStartInitDependency;
            if (nextState)
            {
                nextState = result == InitializationStageStatus.NotRunning || result == InitializationStageStatus.Error;
            }

            return nextState;
        }

        /// <summary>
        /// Same start-or-retry rule as the custom data service, applied to the KDS balancer stage.
        /// </summary>
        public bool WaitKdsBalancerMsgCondition()
        {
            if (this.isAllDependencyReady)
            {
                return false;
            }
            
            var result = this.initTracker.GetComponentState(InitializableStageId.WaitKdsBalancer);
            var nextState = this.ComponentState == States.WaitForStartInitDependency;
            if (nextState)
            {
                nextState = result == InitializationStageStatus.NotRunning || result == InitializationStageStatus.Error;
            }

            return nextState;
        }

        public void WaitCustomDataServiceMsgAction()
        {
            this.initTracker.MarkAsInProgress(InitializableStageId.WaitingCustomDataService);
        }

        public void WaitKdsBalancerMsgAction()
        {
            this.initTracker.MarkAsInProgress(InitializableStageId.WaitKdsBalancer);
        }

        #endregion
        #region CustomDataServiceWaitIsOver

        public bool CustomDataServiceWaitIsOverMsgCondition()
        {
            if (this.isAllDependencyReady)
            {
                return false;
            }
            
            var result = this.initTracker.GetComponentState(InitializableStageId.WaitingCustomDataService);
            var nextState = this.ComponentState == States.WaitForStartInitDependency;
            if (nextState)
            {
                nextState = result == InitializationStageStatus.InProgress || result == InitializationStageStatus.Error;
            }

            return nextState;
        }

        public bool KdsBalancerWaitIsOverMsgCondition()
        {
            if (this.isAllDependencyReady)
            {
                return false;
            }
            
            var result = this.initTracker.GetComponentState(InitializableStageId.WaitKdsBalancer);
            var nextState = this.ComponentState == States.WaitForStartInitDependency;
            if (nextState)
            {
                nextState = result == InitializationStageStatus.InProgress || result == InitializationStageStatus.Error;
            }
            return nextState;
        }

        /// <summary>
        /// Failure marks the stage failed, after which WaitCustomDataServiceMsgCondition starts it
        /// again if it shows as Error. The command processor stage waits for this one to be
        /// Completed.
        /// </summary>
        public void ProcessCustomDataServiceWaitIsOverResult()
        {
            if (this.IsCustomDataServiceAvailable)
            {
                this.initTracker.MarkAsCompleted(InitializableStageId.WaitingCustomDataService);
                if (this.initTracker.IsAllStagesCompleted())
                {
                    this.SetNextComponentState();
                }
            }
            else
            {
                this.initTracker.MarkAsFailed(InitializableStageId.WaitingCustomDataService, CriticalMessages.UserDataStorageUnavailable);
            }
            this.LogNextState();
        }

        /// <summary>
        /// An unavailable balancer is completed with a warning, so startup goes on. The
        /// availability flag still reaches clients through GetInitialData results.
        /// </summary>
        public void ProcessKdsBalancerWaitIsOverResult()
        {
            if (this.IsKdsBalancerServiceAvailable)
            {
                this.initTracker.MarkAsCompleted(InitializableStageId.WaitKdsBalancer);
            }
            else
            {
                this.initTracker.MarkAsCompletedWithWarning(InitializableStageId.WaitKdsBalancer, InternalMessage.KdsBalancerWaitTimeoutError);
            }

            if (this.initTracker.IsAllStagesCompleted())
            {
                this.SetNextComponentState();
            }
            this.LogNextState();
        }

        #endregion

        /// <summary>
        /// With validation errors the stage is marked failed with the error messages. Otherwise it
        /// passes through InProgress to Completed, so it counts as done.
        /// </summary>
        private void MarkConfigCheckStage(ConfigurationValidationResult result)
        {
            if (result.HasErrors)
            {
                this.initTracker.MarkAsFailed(InitializableStageId.WaitForConfigCheck, result.GetErrorMessages());
            }
            else
            {
                this.initTracker.MarkAsInProgress(InitializableStageId.WaitForConfigCheck);
                this.initTracker.MarkAsCompleted(InitializableStageId.WaitForConfigCheck);
            }
        }
    }
}
