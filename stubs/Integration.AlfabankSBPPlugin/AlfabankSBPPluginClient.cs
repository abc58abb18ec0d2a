// Stand-in for the client of the host's Alfabank SBP (fast payments system) plugin, which can't be had here.
// It keeps the pending SBP payment in memory; a cancel ends it.
using System;
using NLog;

namespace Integration.AlfabankSBPPlugin
{
    public class AlfabankSBPPluginClient
    {
        private readonly int pluginModuleId;
        private readonly ILogger logger;

        public AlfabankSBPPluginClient(int pluginModuleId, ILogger logger)
        {
            this.pluginModuleId = pluginModuleId;
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <summary>
        /// True while an SBP payment waits for the customer; the payment handler starts it.
        /// </summary>
        public bool IsPaymentPending { get; set; }

        /// <summary>
        /// Cancels the SBP payment the customer has not yet made.
        /// </summary>
        public void CancelSBPPayment()
        {
            logger.Info("SBP plugin {ModuleId}: cancel of the pending payment ({Pending}).", pluginModuleId, IsPaymentPending);
            IsPaymentPending = false;
        }
    }
}
