using Brarovo.Front.Api.LightningConfigManager.Contracts;

namespace Brarovo.Front.Api.TordeNo
{
    public sealed partial class TordeNoPlugin
    {
        /// <summary>
        /// The client of the configuration manager the components and the command handlers share.
        /// </summary>
        public LightningConfigManagerClient ConfigManagerClient { get; private set; }

        /// <summary>
        /// The command processor's services; null when they could not be built from the host's data.
        /// </summary>
        public CommandProcessorServices CommandProcessorServices { get; private set; }

        /// <summary>
        /// Builds the command handlers' services over the services of 020 (their order caches are the ones the
        /// Notifier reads too); services the host's data can't give leave the command processor out.
        /// </summary>
        private void BuildCommandProcessorServices()
        {
            try
            {
                CommandProcessorServices = new CommandProcessorServices(Settings, CashConfiguration, Services, PluginContext.Operations,
                    PluginContext.Notifications, ConfigManagerClient, Logger);
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex, "The command processor's services could not be built.");
            }
        }

        /// <summary>
        /// Adds the command processor (003) to the scheduler, its handler table made by the factory.
        /// </summary>
        private void AddCommandProcessor()
        {
            var processor = CommandProcessorServices;
            if (processor == null)
                return;
            AddComponent(nameof(CommandProcessorComponent), () => new CommandProcessorComponent.CommandProcessorComponent(
                PluginContext.Operations, Logger, Settings, CashConfiguration, processor.CashierService, processor.PrinterService,
                processor.CashSumService, Services.SharedOperationService, processor.HandlerProviderFactory.Create()));
        }
    }
}
