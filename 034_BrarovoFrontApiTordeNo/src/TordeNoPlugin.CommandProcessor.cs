namespace Brarovo.Front.Api.TordeNo
{
    public sealed partial class TordeNoPlugin
    {
        /// <summary>
        /// The command processor's services; null when they could not be built from the host's data.
        /// </summary>
        public CommandProcessorServices CommandProcessorServices { get; private set; }

        /// <summary>
        /// Builds the command handlers over the services of 020 and adds the command processor (003) to the
        /// scheduler; services the host's data can't give leave the command processor out.
        /// </summary>
        private void AddCommandProcessor()
        {
            try
            {
                CommandProcessorServices = new CommandProcessorServices(Settings, CashConfiguration, Services, PluginContext.Operations, PluginContext.Notifications, Logger);
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex, "The command processor's services could not be built.");
                return;
            }

            var processor = CommandProcessorServices;
            AddComponent(nameof(CommandProcessorComponent), () => new CommandProcessorComponent.CommandProcessorComponent(
                PluginContext.Operations, Logger, Settings, CashConfiguration, processor.CashierService, processor.PrinterService,
                processor.CashSumService, Services.SharedOperationService, processor.HandlerProviderFactory.Create()));
        }
    }
}
