/*
 * Runs configuration loading as a state machine driven by the four messages registered in the
 * constructor. An init input message calls WaitLightningConfigurationManager, which waits for the
 * config manager, may download a newer revision, and ends in InitializingIsOver. The init output
 * message then publishes IsInitializedSuccess and moves the component to WaitForWork. In
 * WaitForWork a download input message supplies RevisionNumber and triggers
 * DownloadConfigurationData, which ends in WorkIsDone. The result output message publishes
 * DownloadResult, clears it and returns to WaitForWork, so componentState is the only thing the
 * messages share to decide which of them may run.
 */
using ComponentBase;
using ConfigurationDataComponent.Messages;
using InterComponentContracts.Datas;
using InterComponentServices;
using NLog;
using Brarovo.Front.Api.LightningConfigManager.Contracts;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using System;

// ReSharper disable NotResolvedInText
// ReSharper disable UnusedMethodReturnValue.Local

namespace ConfigurationDataComponent
{
    public class ConfigurationDataComponent : Component
    {
        private readonly ConfigurationDataWorker configurationDataWorker;
        private readonly LightningConfigManagerClient lightningConfigManagerClient;
        private readonly ILogger logger;
        /// <summary>
        /// Current step of the message cycle. Each message condition reads it and each Work step
        /// moves it, so changing a transition here changes which messages can run.
        /// </summary>
        private States componentState;
        /// <summary>
        /// Copied once from settings. When true, a reachable config manager also triggers a
        /// revision check during initialization.
        /// </summary>
        private readonly bool isNeedCheckActualVersionOnInit;

        /// <summary>
        /// Set at the end of every download attempt, failed ones included, and reset to null once
        /// the result message has done its Work.
        /// </summary>
        public ConfigurationDownloadResult DownloadResult { get; private set; }
        /// <summary>
        /// Filled from the download input message and used as the revision to download and in error
        /// reports.
        /// </summary>
        public int RevisionNumber { private get; set; }
        #region Состояния компоненты

        /// <summary>
        /// Состояния компоненты.
        /// </summary>
        private enum States
        {
            /// <summary>
            /// Ожидание команды инициализации.
            /// </summary>
            WaitForStartInit,

            /// <summary>
            /// В процессе инициализации.
            /// </summary>
            Initializing,

            /// <summary>
            /// Инициализация закончена.
            /// </summary>
            InitializingIsOver,

            /// <summary>
            /// Ожидание задачи на скачивание конфигурационных данных.
            /// </summary>
            WaitForWork,

            /// <summary>
            /// Скачивание закончено.
            /// </summary>
            WorkIsDone
        }

        #endregion

        public ConfigurationDataComponent(
            ILogger logger, 
            LightningConfigManagerClient lightningConfigManagerClient, 
            ConfigurationDataWorker configurationDataWorker,
            Settings settings)
        {
            this.lightningConfigManagerClient = lightningConfigManagerClient ?? throw new ArgumentNullException("lightningConfigManagerClient");

            this.configurationDataWorker = configurationDataWorker ?? throw new ArgumentNullException("configurationDataWorker");

            this.logger = logger ?? throw new ArgumentNullException("logger");
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            isNeedCheckActualVersionOnInit = settings.LightningConfigManagerIntegrationOptions.CheckActualDataBeforeStartEnabled;

            // Each message casts its Component back to ConfigurationDataComponent, so these
            // messages only work with this class.
            Messages.Add(new ConfigurationDataComponentInpMsg(this));
            Messages.Add(new ConfigurationDataComponentInitIsOverOutMsg(this));
            Messages.Add(new InputConfigurationDataDownloadMessage(this));
            Messages.Add(new OutputConfigurationDataDownloadResultMessage(this));
        }

        #region Инициализация компоненты

        public bool IsInitializedSuccess { get; private set; }

        public override void InitComponent()
        {
            componentState = States.WaitForStartInit;
        }

        #endregion

        public bool DownloadConfigurationDataCondition()
        {
            return componentState == States.WaitForWork;
        }

        public void DownloadConfigurationData()
        {
            logger.TraceMethodStart();
            // Stays false when the worker throws, so a failure still produces a result, with
            // isPrepared false.
            bool isPrepared = false;
            try
            {
                isPrepared = configurationDataWorker.PrepareNewConfigurationData(RevisionNumber);
                logger.Debug("Downloaded configuration data result: {@Result}", isPrepared);
            }
            catch (Exception exception)
            {
                // The exception is logged and reported but not rethrown, so the result message can
                // still go out with a failed result.
                logger.Error(exception);
                lightningConfigManagerClient.TrySendReport(new ConsumerReportRequestDto(RevisionNumber, ConsumerReportTypeDto.Error,
                    "Ошибка при скачивании/подготовке новых конфигурационных данных."));
            }
            finally
            {
                // Runs on success and failure alike, so the component always reaches WorkIsDone
                // and cannot stall before the output step.
                DownloadResult = new ConfigurationDownloadResult(RevisionNumber, isPrepared);
                componentState = States.WorkIsDone;
            }
            logger.TraceMethodEnd();
        }

        public bool OutputConfigurationDataCommandCondition()
        {
            return componentState == States.WorkIsDone;
        }

        public void OutputConfigurationDataCommandAction()
        {
            componentState = States.WaitForWork;
            DownloadResult = null;
        }

        public bool InitConfigurationDataComponentMsgCondition()
        {
            // True in every state except Initializing, so a new init request is accepted even
            // after startup and only an init already in progress blocks it.
            return componentState == States.WaitForStartInit
                   || componentState == States.InitializingIsOver
                   || componentState == States.WaitForWork
                   || componentState == States.WorkIsDone;
        }

        public void WaitLightningConfigurationManager()
        {
            try
            {
                logger.Info("Initializing configuration data component started...");
                componentState = States.Initializing;

                bool isLightningConfigManagerAvailable = configurationDataWorker.WaitLightningConfigManagerInit();
                if (!isLightningConfigManagerAvailable)
                {
                    logger.Warn("Plugin LightningConfigurationManager is not responding. The waiting time has been exceeded.");
                }

                // The version check needs the manager, so it is skipped when the manager did not
                // answer. An exception inside the check, such as one from a malformed local XML
                // file, lands in the catch below.
                if (isLightningConfigManagerAvailable && isNeedCheckActualVersionOnInit)
                {
                    configurationDataWorker.CheckVersion();
                }

                // Success reflects only whether the manager is available; the outcome of the
                // version check's download does not change it.
                IsInitializedSuccess = isLightningConfigManagerAvailable;
                logger.Info("Initializing configuration data component finished.");
            }
            catch (Exception exception)
            {
                IsInitializedSuccess = false;
                logger.Error(exception);
                lightningConfigManagerClient.TrySendReport(new ConsumerReportRequestDto(RevisionNumber, ConsumerReportTypeDto.Error,
                    "Ошибка при выполнении работ по инициализации конфигурационных данных."));
            }
            finally
            {
                // Always leaves Initializing, even after an exception, so the init output message
                // can report the result.
                componentState = States.InitializingIsOver;
            }
        }

        public bool InitializingIsOverResultSendCondition()
        {
            return componentState == States.InitializingIsOver;
        }

        public void InitializingIsOverResultAfterSendAction()
        {
            componentState = States.WaitForWork;
        }
    }
}
