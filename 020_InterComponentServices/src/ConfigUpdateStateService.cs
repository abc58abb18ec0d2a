/*
 * Records whether a configuration update is pending on this terminal by storing a revision number
 * as custom data under a key made from a prefix and the terminal id. SetState writes or removes
 * that entry and mirrors the revision in a field. FindState reads the entry back and reloads the
 * field. GetContextData returns the field without touching storage. All storage calls go through
 * the WithException extensions, so failures reach the caller without retries.
 */
namespace InterComponentServices
{
    using Entities.Models;
    using NLog;
    using Brarovo.Front.Api;
    using System;

    public class ConfigUpdateStateService
    {
        public ConfigUpdateStateService(IOperationService operationService, ILogger log, CashConfiguration configuration)
        {
            this.operationService = operationService ?? throw new ArgumentNullException(nameof(operationService));
            this.log = log ?? throw new ArgumentNullException(nameof(log));
            // The key is fixed for the instance: terminal id 7 gives
            // "CONFIG_UPDATE_STATE_ON_TERMINAL_7".
            this.configUpdateStateDataKey = $"{DataKeyPrefix}{configuration.TerminalId}";
        }

        public void SetState(bool configUpdateState, int revisionContext)
        {
            if(configUpdateState)
            {
                // The field is assigned before the write, so if the write throws, GetContextData
                // already returns the new revision.
                this.configurationDataContext = revisionContext;
                this.log.Trace("Try to add or update custom data: {key} {value}", this.configUpdateStateDataKey, this.configurationDataContext);
                this.operationService.AddOrUpdateCustomDataWithException(this.configUpdateStateDataKey, this.configurationDataContext.ToString());
                this.log.Trace("Success added or updated custom data.");
            }
            else
            {
                // In memory, -1 marks the no-pending-update state, and it is set before the
                // removal is attempted.
                this.configurationDataContext = -1;
                this.operationService.TryRemoveCustomDataWithException(this.configUpdateStateDataKey);
                this.log.Trace("Success removed custom data by key: {key}", this.configUpdateStateDataKey);
            }
        }

        public bool FindState()
        {
            var dataStr = this.operationService.TryGetCustomDataWithException(this.configUpdateStateDataKey);
            // A missing or blank entry returns false and leaves the in-memory revision unchanged.
            if(string.IsNullOrWhiteSpace(dataStr))
            {
                this.log.Info("Could not get custom data by key: {0}", this.configUpdateStateDataKey);
                return false;
            }

            // Text that is not an integer also returns false with the field unchanged, and only
            // the warning below tells this case apart from a missing entry.
            var res = int.TryParse(dataStr, out var revision);
            if(res)
            {
                this.configurationDataContext = revision;
                return res;
            }

            this.log.Warn("Could not parse data: {0}", dataStr);
            return res;
        }

        /// <summary>
        /// This returns 0 before any SetState or successful FindState, since 0 is the int default,
        /// and -1 after SetState(false).
        /// </summary>
        public int GetContextData()
        {
            return this.configurationDataContext;
        }

        private readonly IOperationService operationService;
        private readonly ILogger log;
        private int configurationDataContext;

        private const string DataKeyPrefix = "CONFIG_UPDATE_STATE_ON_TERMINAL_";
        private readonly string configUpdateStateDataKey ;
    }
}
