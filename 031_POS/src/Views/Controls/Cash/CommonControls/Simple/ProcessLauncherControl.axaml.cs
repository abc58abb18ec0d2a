/*
 * Shows or hides the control to match its view-model's IsVisible flag, and starts an external
 * program when that flag becomes true. The view-model's ExecutablePath is parsed into a program
 * path and a wait flag. The program is then started through ApplicationMonitorService, on the UI
 * dispatcher. Every attempt that gets past the visibility check reports exactly one success or
 * failure back through SendProcessStartResult.
 */
using System;
using System.Diagnostics;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Avalonia.ReactiveUI;
using Avalonia.Threading;
using POS.Models.Extensions;
using POS.ViewModels.Interfaces;
using ReactiveUI;
using Brarovo.Front.Api.TordeNo.Common.Services;
using NLog;

namespace POS.Views.Controls.Cash.CommonControls.Simple
{
    public partial class ProcessLauncherControl : ReactiveUserControl<IProcessLauncherViewModel>
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public ProcessLauncherControl()
        {
            InitializeComponent();
            
            // Both subscriptions exist only while the control is activated, and are disposed when
            // it is deactivated.
            this.WhenActivated(disposable =>
            {
                // Синхронизация видимости контрола с видимостью view-model
                this.WhenAnyValue(vm => vm.ViewModel.IsVisible)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .BindTo(this, v => v.IsVisible)
                    .DisposeWith(disposable);

                // Запуск процесса при появлении на экране
                this.WhenAnyValue(v => v.ViewModel.IsVisible)
                    .Where(visible => visible)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(_ => {
                        // This runs each time IsVisible turns true, including its first value on
                        // activation if that is already true, so each showing may launch the
                        // program again.
                        TryLaunchExternalProcess();
                    })
                    .DisposeWith(disposable);
            });
        }

        /// <summary>
        /// Records a stamp after each render pass, once the base drawing has finished.
        /// </summary>
        public sealed override void Render(Avalonia.Media.DrawingContext context)
        {
            base.Render(context);
            RenderingMeasureExtension.AddStamp();
        }

        private void TryLaunchExternalProcess()
        {
            // The flag is checked again because the call is scheduled through the main-thread
            // scheduler, and visibility may have changed by the time it runs.
            if (ViewModel == null || !ViewModel.IsVisible)
            {
                Logger.Info("Skipping process launch (not visible)");
                return;
            }

            // The launch is queued at Loaded priority rather than run inline.
            Avalonia.Threading.Dispatcher.UIThread.Post(() =>
            {
                try
                {
                    if (string.IsNullOrWhiteSpace(ViewModel.ExecutablePath))
                    {
                        Logger.Error("Executable path is empty");
                        ViewModel.SendProcessStartResult(false);
                        return;
                    }

                    Logger.Info("Launching external process: {0}", ViewModel.ExecutablePath);

                    // A null file name covers every parse failure, including a command with only
                    // two tokens.
                    var (fileName, waitForExit) = ParseCommandLine(ViewModel.ExecutablePath);
                    if (fileName == null)
                    {
                        Logger.Error("Invalid executable path");
                        ViewModel.SendProcessStartResult(false);
                        return;
                    }

                    // The using declaration disposes the monitor when the lambda ends, which comes
                    // after any wait for exit.
                    using var monitor = new ApplicationMonitorService(
                        Logger,
                        fileName,
                        string.Empty,
                        false,
                        ProcessWindowStyle.Normal,
                        null);

                    var proc = monitor.StartApplication();
                    if (proc == null)
                    {
                        Logger.Error("Process start failed");
                        ViewModel.SendProcessStartResult(false);
                        return;
                    }

                    // With waitForExit the success result is sent only after the process ends;
                    // otherwise it is sent as soon as the process has started.
                    if (waitForExit)
                    {
                        Logger.Info("Waiting for process exit");
                        proc.WaitForExit();
                        Logger.Info("Process exited with code: {0}", proc.ExitCode);
                    }

                    ViewModel.SendProcessStartResult(true);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    // Any exception, whether from parsing, starting or waiting, is reported as a
                    // failure.
                    ViewModel?.SendProcessStartResult(false);
                }
            }, DispatcherPriority.Loaded);
        }

        private (string fileName, bool waitForExit) ParseCommandLine(string command)
        {
            try
            {
                // Example: `run "C:\My App\x.exe" true` splits into four tokens: `run`, `"C:\My`,
                // `App\x.exe"` and `true`.
                var parts = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 2)
                {
                    Logger.Warn("Command has insufficient parts: {0}", command);
                    return (null, false);
                }

                // The last token must be a .NET boolean literal such as `true` or `False`, in any
                // letter case.
                if (!bool.TryParse(parts[^1], out bool modal))
                {
                    Logger.Warn("Invalid modal flag format: {0}", parts[^1]);
                    return (null, false);
                }

                // The first token is ignored. The middle tokens are rejoined with single spaces
                // and outer quotes are trimmed, so the example above gives `C:\My App\x.exe` with
                // waitForExit true.
                return (
                    fileName: parts.Length > 2
                        ? string.Join(" ", parts[1..^1]).Trim('"')
                        : null,
                    waitForExit: modal
                );
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Command parsing failed: {0}", command);
                return (null, false);
            }
        }
    }
}
