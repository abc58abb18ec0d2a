/*
 * Tracks the startup stages of a cash terminal. Reset builds one stage entry for each
 * InitializableStageId value, leaving out the stages that the cash configuration or plugin
 * settings switch off. Callers then move each stage along through the Mark methods, keyed by stage
 * id. IsAllStagesCompleted polls the whole set and logs which stages are still in progress or
 * failed, and GetCurrentStatus copies each entry into DTOs for reporting. The stage objects hold
 * all status and message state; this class passes calls to them, logs each change and sends
 * failures to the event viewer writer when one was given.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using EventLogWritter;
using NLog;

using Entities.Models;

using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Dto;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace MediatorComponent
{
    public class CashTerminalDependencyTracker
    {
        private readonly ILogger logger;
        private readonly CashConfiguration configuration;
        private readonly Settings settings;
        /// <summary>
        /// Not null-checked, unlike the other dependencies; when it is null, failures are only
        /// logged.
        /// </summary>
        private readonly IEventViewerLogWritter earlyEventViewer;
        /// <summary>
        /// Holds one entry per tracked stage. Stages skipped in Reset have no key, so looking one
        /// of them up through the methods below throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<InitializableStageId, CashTerminalInitializationStage> components
            = new Dictionary<InitializableStageId, CashTerminalInitializationStage>();

        public CashTerminalDependencyTracker(
            ILogger logger,
            CashConfiguration configuration,
            Settings settings,
            IEventViewerLogWritter earlyEventViewer)
        {
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            this.configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.earlyEventViewer = earlyEventViewer;
            // Fills the stage table so the tracker can be used straight after construction.
            Reset();
        }

        public void Reset()
        {
            // Clearing first rebuilds every stage as NotRunning with no message, so any earlier
            // progress is dropped.
            components.Clear();

            // Every enum value becomes a stage unless one of the four checks below skips it. For
            // example, on a main terminal WaitingForTheMainTerminal is never tracked.
            foreach (InitializableStageId stageId in Enum.GetValues(typeof(InitializableStageId)))
            {
                // ***Excluded***
                if (configuration.IsMainCashTerminal && stageId == InitializableStageId.WaitingForTheMainTerminal)
                {
                    logger.Info("Stage {@StageId} was excluded from tracker by configuration.",
                        InitializableStageId.WaitingForTheMainTerminal);
                    continue;
                }

                // ***Excluded***
                if (!configuration.IsConfigWithCashRegister && stageId == InitializableStageId.WaitingCashRegister)
                {
                    logger.Info("Stage {@StageId} was excluded from tracker by configuration.",
                        InitializableStageId.WaitingCashRegister);
                    continue;
                }

                // ***Excluded***
                if (!settings.PluginSettings.LightningConfigManagerFeatureEnabled
                    && stageId == InitializableStageId.WaitForInitialConfigurationData)
                {
                    logger.Info("Stage {@StageId} was excluded from tracker by configuration.",
                        InitializableStageId.WaitForInitialConfigurationData);
                    continue;
                }

                // ***Excluded***
                if (!settings.PluginSettings.MultiKitchenEnabled
                    && stageId == InitializableStageId.WaitKdsBalancer)
                {
                    logger.Info("Stage {@StageId} was excluded from tracker by configuration.",
                        InitializableStageId.WaitKdsBalancer);
                    continue;
                }

                // The stage constructor rejects a blank name, so each stage id must give a
                // non-blank presentation string.
                components[stageId] = new CashTerminalInitializationStage(stageId.ToPresentationString());
            }
        }

        // ***Properties***

        public InitializationStageStatus GetComponentState(InitializableStageId stageId)
        {
            // Throws KeyNotFoundException for a stage that was excluded by configuration.
            return components[stageId].Status;
        }

        // ***Changers***

        public void MarkAsInProgress(InitializableStageId stageId)
        {
            logger.Info("Marking component {@StageId} as InProgress", stageId);
            components[stageId].MarkAsInProgress();
        }

        public void MarkAsCompleted(InitializableStageId stageId)
        {
            logger.Info("Marking component {@StageId} as Completed", stageId);
            components[stageId].MarkAsCompleted();
        }

        public void MarkAsCompletedWithWarning(InitializableStageId stageId, string warningMessage)
        {
            logger.Warn("Marking component {@StageId} as CompletedWithWarning: {@WarningMsg}",
                stageId, warningMessage
            );
            components[stageId].MarkAsCompletedWithWarning(warningMessage);
        }

        public void MarkAsFailed(InitializableStageId stageId, string errorMessage)
        {
            logger.Warn("Marking component {@StageId} as Failed: {@ErrorMsg}", stageId, errorMessage);
            // A stage already in Error keeps its first message, and the event viewer gets one
            // entry per failure. The warning above is still logged on every call.
            if (components[stageId].Status == InitializationStageStatus.Error) return;
            
            // *Logging to standard event viewer messages*
            earlyEventViewer?.WriteError(errorMessage);
            // ***

            components[stageId].MarkAsFailed(errorMessage);
        }

        // ***

        public bool IsAllStagesCompleted()
        {
            // True only when every tracked stage is Completed or CompletedWithWarnings, and also
            // true for an empty table. A single NotRunning stage makes it false.
            var allCompleted = components.Values.All(c =>
                c.Status is InitializationStageStatus.Completed or InitializationStageStatus.CompletedWithWarnings);

            // Lists only InProgress and Error stages. NotRunning stages are in neither this list
            // nor the completed count, so the log line follows waiting stages while the return
            // value covers every stage.
            var waitStages = components.Values
                .Where(c => c.Status is InitializationStageStatus.InProgress or InitializationStageStatus.Error)
                .Select(x => x.StageName)
                .ToList();

            if (waitStages.Any())
            {
                var waitStagesString = string.Join(";", waitStages);
                logger.Info("Waiting... {@WaitStages}.", waitStagesString);

                // Both branches return the same value; the branch only chooses which log line is
                // written.
                return allCompleted;
            }

            logger.Info("All stages completed!");

            return allCompleted;
        }

        public List<CashTerminalInitializationStageDto> GetCurrentStatus()
        {
            var logComponents = new List<CashTerminalInitializationStageDto>();

            foreach (var item in components.Values)
            {
                logComponents.Add(new CashTerminalInitializationStageDto
                {
                    Status = item.Status,
                    StageName = item.StageName,
                    ResultMessage = item.ResultMessage ?? string.Empty,
                });
            }

            return logComponents;
        }
    }
}
