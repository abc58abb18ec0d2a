using System;
using System.Threading;
using System.Threading.Tasks;
using Brarovo.Front.Api.TordeNo.Common.Configuration;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Configuration.Validators;
using ComponentBase;
using NLog;

namespace Brarovo.Front.Api.TordeNo
{
    /// <summary>
    /// The class the host loads: reads and validates the configuration, builds the components,
    /// adds them to one scheduler and runs it until the host unloads the plugin.
    /// </summary>
    public sealed class TordeNoPlugin : IFrontPlugin
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly Scheduler scheduler = new Scheduler();
        private readonly CancellationTokenSource cts = new CancellationTokenSource();
        private readonly Task schedulerTask = Task.CompletedTask;

        public Settings Settings { get; }

        public TordeNoPlugin()
        {
            Logger.Info("TordeNo plugin is starting.");
            try
            {
                var validationResult = new ConfigurationValidationService(Logger).Validate();
                if (validationResult.HasErrors)
                {
                    Logger.Warn("Configuration warnings: {0}", validationResult.GetErrorMessages());
                }

                Settings = new Settings(new CalvaraConfigurationProvider(ConfigurationHelper.GetSettingsFileFullPath(), Logger));
                ExceptionMessageProvider.Initialize(ConfigurationHelper.GetExceptionMessagesFileFullPath(), Logger);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "TordeNo plugin could not start: configuration is invalid.");
                PluginContext.Log.Error($"TordeNo: {ex.Message}");
                return;
            }

            Logger.Info("Configuration read: main terminal {0}, order origin {1}.", Settings.Common.MainTerminalName, Settings.Common.OrderOrigin);

            schedulerTask = Task.Run(() =>
            {
                scheduler.Start(cts.Token);
                Logger.Info("Scheduler stopped.");
            });
            Logger.Info("Scheduler started.");
        }

        public void Dispose()
        {
            cts.Cancel();
            schedulerTask.Wait(TimeSpan.FromSeconds(5));
            scheduler.Dispose();
            cts.Dispose();
            Logger.Info("TordeNo plugin is stopped.");
        }
    }
}
