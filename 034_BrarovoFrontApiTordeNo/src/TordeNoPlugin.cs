using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Brarovo.Front.Api.TordeNo.Common.Configuration;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Configuration.Models;
using Brarovo.Front.Api.TordeNo.Common.Perfromance;
using BusinessLogicComponent;
using Brarovo.Front.Api.TordeNo.Configuration.Validators;
using ComponentBase;
using Entities;
using NLog;

namespace Brarovo.Front.Api.TordeNo
{
    /// <summary>
    /// The class the host loads: reads and validates the configuration, builds the components,
    /// adds them to one scheduler and runs it until the host unloads the plugin.
    /// </summary>
    public sealed partial class TordeNoPlugin : IFrontPlugin
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly Scheduler scheduler = new Scheduler();
        private readonly CancellationTokenSource cts = new CancellationTokenSource();
        /// <summary>
        /// This starts as a completed task, so Dispose can wait on it even when the constructor
        /// returned before the scheduler started.
        /// </summary>
        private readonly Task schedulerTask = Task.CompletedTask;
        private readonly Process devicesService;
        private readonly Process lightningFront;

        public Settings Settings { get; }

        public PluginServices Services { get; }

        /// <summary>
        /// On a configuration or service failure the constructor returns early. Settings, Services
        /// and the components then stay unset, and no scheduler runs.
        /// </summary>
        public TordeNoPlugin()
        {
            Logger.Info("TordeNo plugin is starting.");
            ConfigurationValidationResult validationResult;
            try
            {
                validationResult = new ConfigurationValidationService(Logger).Validate();
                // Validation errors are logged as warnings only and do not stop the start.
                if (validationResult.HasErrors)
                {
                    Logger.Warn("Configuration warnings: {0}", validationResult.GetErrorMessages());
                }

                Settings = new Settings(new CalvaraConfigurationProvider(ConfigurationHelper.GetSettingsFileFullPath(), Logger));
                // This needs no Settings, but it runs inside the same try, so its failure also
                // stops the start.
                ExceptionMessageProvider.Initialize(ConfigurationHelper.GetExceptionMessagesFileFullPath(), Logger);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "TordeNo plugin could not start: configuration is invalid.");
                PluginContext.Log.Error($"TordeNo: {ex.Message}");
                return;
            }

            Logger.Info("Configuration read: main terminal {0}, order origin {1}.", Settings.Common.MainTerminalName, Settings.Common.OrderOrigin);
            // Services come before the cash configuration, and both come before AddComponents,
            // which uses them.
            try
            {
                Services = new PluginServices(Settings, PluginContext.Operations, Logger);
                CashConfiguration = CreateCashConfiguration();
                AddComponents(validationResult);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "TordeNo plugin could not start: its services could not be built from the host's data.");
                PluginContext.Log.Error($"TordeNo: {ex.Message}");
                return;
            }

            // Only card authorization reads the card reader (the Notifier opens its mailbox then).
            if (Settings.ManagerAuthorization.ManagerAuthorizationMethod == Brarovo.Front.Api.TordeNo.Common.Enums.AuthorizationTypes.CardOposMode)
                devicesService = StartDevicesService(Settings.ManagerAuthorization.MsrDeviceLogicalName);
            // The cashier UI is started whatever the authorization method.
            lightningFront = StartLightningFront();
            AddDevToolsButtons();

            var perfActLog = new PerformanceActionLoggerWrapper();
            var screensProvider = new ScreensProvider(ConfigurationHelper.GetScreenSystemFileFullPath(), ConfigurationHelper.GetScreenProductFileFullPath(), Logger);
            // These two components go through AddComponent, which catches every exception.
            // AddComponents catches only PlatformNotSupportedException.
            AddComponent(nameof(BusinessLogicControllerComponent), () => new BusinessLogicControllerComponent(Settings, perfActLog, screensProvider));
            AddComponent(nameof(ViewComponent), () => new ViewComponent.ViewComponent(Settings, perfActLog, screensProvider));
            AddCommandProcessor();

            // Start blocks until the token is cancelled, so it runs on the thread pool and the
            // constructor returns at once.
            schedulerTask = Task.Run(() =>
            {
                scheduler.Start(cts.Token);
                Logger.Info("Scheduler stopped.");
            });
            Logger.Info("Scheduler started.");
        }

        /// <summary>
        /// A component that can't be created (e.g. its mailbox is refused on Linux) is logged and
        /// left out; the others go on.
        /// </summary>
        private void AddComponent(string name, Func<Component> create)
        {
            try
            {
                scheduler.AddComponent(create());
                Logger.Info("Component {0} added.", name);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Component {0} could not be created.", name);
            }
        }

        /// <summary>
        /// Starts the magnetic-stripe reader's service, which writes each swipe into the mailbox the
        /// Notifier reads; without it the plugin goes on.
        /// </summary>
        private static Process StartDevicesService(string msrDeviceLogicalName)
        {
            var path = ConfigurationHelper.GetMsrDeviceServiceFilePath();
            if (!File.Exists(path))
            {
                Logger.Warn("Devices service not found: {0}.", path);
                return null;
            }
            try
            {
                // The arguments are -l with the reader's logical name and -m with the mailbox
                // prefix the Notifier reads.
                var startInfo = new ProcessStartInfo(path, new[] { "-l", msrDeviceLogicalName, "-m", Constants.CalvaraMsrSharedMemoryPrefix })
                {
                    // The service runs from its own folder, started directly rather than through
                    // the shell.
                    WorkingDirectory = Path.GetDirectoryName(path),
                    UseShellExecute = false
                };
                var process = Process.Start(startInfo);
                Logger.Info("Devices service started: reader {0}, mailbox {1}.", msrDeviceLogicalName, Constants.CalvaraMsrSharedMemoryPrefix);
                return process;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Devices service could not start.");
                return null;
            }
        }

        /// <summary>
        /// Starts the cashier UI from the LightningFront folder beside this assembly; without it the
        /// plugin goes on.
        /// </summary>
        private static Process StartLightningFront()
        {
            var path = ConfigurationHelper.GetLightningFrontFilePath();
            if (!File.Exists(path))
            {
                Logger.Warn("LightningFront not found: {0}.", path);
                return null;
            }
            try
            {
                var process = Process.Start(new ProcessStartInfo(path) { WorkingDirectory = Path.GetDirectoryName(path), UseShellExecute = false });
                Logger.Info("LightningFront started: {0}.", path);
                return process;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "LightningFront could not start.");
                return null;
            }
        }

        public void Dispose()
        {
            // Child processes are killed only while they are still running.
            if (lightningFront != null && !lightningFront.HasExited)
                lightningFront.Kill();
            if (devicesService != null && !devicesService.HasExited)
                devicesService.Kill();
            devTools.Dispose();
            // The cheque task registration is removed before the scheduler stops.
            chequeTaskProcessor?.Dispose();
            cts.Cancel();
            // The scheduler gets up to 5 s to stop. After that, disposal goes on whether it has
            // stopped or not.
            schedulerTask.Wait(TimeSpan.FromSeconds(5));
            scheduler.Dispose();
            // The services are disposed after the scheduler whose components use them. They may be
            // null if the start failed early.
            CommandProcessorServices?.Dispose();
            Services?.Dispose();
            cts.Dispose();
            Logger.Info("TordeNo plugin is stopped.");
        }
    }
}
