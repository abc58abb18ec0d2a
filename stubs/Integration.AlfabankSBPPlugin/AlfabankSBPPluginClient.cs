// Stand-in for the client of the host's Alfabank SBP (fast payments system) plugin, which can't be had here.
// It asks the host's SBP plugin (stubs/Brarovo.Front.Api, Host/Plugins/AlfabankSbpPlugin) to cancel the pending payment.
using System;
using Brarovo.Front.Api;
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
        /// Cancels the SBP payment the customer has not yet made.
        /// </summary>
        public void CancelSBPPayment()
        {
            var answer = PluginContext.Operations.CallExternalOperation<string, string>(pluginModuleId, "Integration.AlfabankSBPPlugin", "CancelPayment", null);
            logger.Info("SBP plugin {ModuleId}: {Answer}", pluginModuleId, answer);
        }
    }
}
