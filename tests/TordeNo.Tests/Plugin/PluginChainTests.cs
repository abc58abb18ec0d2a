using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Device.Common.Enums;
using Brarovo.Front.Api.Host;
using Brarovo.Front.Api.LightningConfigManager.Contracts;
using Brarovo.Front.Api.TordeNo;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Configuration.Models;
using ComponentBase;
using InterComponentContracts.Datas;
using InterComponentContracts.Dto;
using InterComponentContracts.Dto.CafeSession;
using InterComponentServices;
using TordeNo.Tests.Controller;
using TordeNo.Tests.Services;
using Xunit;

namespace TordeNo.Tests.Plugin
{
    /// <summary>
    /// The plugin's components as TordeNoPlugin.AddComponents joins them, run by the scheduler against the host
    /// stand-in; partners play the health-command mailbox, the command processor and the controller.
    /// </summary>
    [Collection("Host")]
    public class PluginChainTests
    {
        /// <summary>
        /// Takes what it is given (its Work waits while Gate is closed, as a command being processed) and answers
        /// each input with the answer given, or, with answerOnce, sends the answer once at the start.
        /// </summary>
        private sealed class Partner : Component
        {
            public readonly List<string> Taken = new List<string>();
            public readonly ManualResetEventSlim Gate = new ManualResetEventSlim(true);
            private readonly bool answerOnce;
            private int pending;

            public Partner(Data answer, bool answerOnce, params Data[] inputs)
            {
                this.answerOnce = answerOnce;
                // With answerOnce, one answer is owed from the start and inputs never add more.
                pending = answerOnce ? 1 : 0;
                foreach (var input in inputs)
                    Messages.Add(new In(this) { Data = input });
                if (answer != null)
                    Messages.Add(new Out(this) { Data = answer });
            }

            public bool Has(Func<string, bool> match)
            {
                // The scheduler thread adds to Taken while the test thread reads it, so every
                // access locks it.
                lock (Taken) return Taken.Any(match);
            }

            private sealed class In : InputMessage
            {
                public In(Component c) : base(c) { }
                public override bool CalculateCondition() => true;
                public override void Read()
                {
                    var partner = (Partner)Component;
                    lock (partner.Taken)
                        partner.Taken.Add(Data is ControllerNotificationData n ? n.NotificationType + " " + n.NotificationContent : Data.GetType().Name);
                    // With one input, Count > 1 holds only when an answer was added, so a partner
                    // without an answer never owes anything.
                    if (!partner.answerOnce && partner.Messages.Count > 1)
                        partner.pending++;
                }
                /// <summary>
                /// Work blocks for up to 60 s while Gate is reset, keeping the input in flight.
                /// Gate starts set, so by default Work returns at once.
                /// </summary>
                public override void Work() => ((Partner)Component).Gate.Wait(TimeSpan.FromSeconds(60));
            }

            private sealed class Out : OutputMessage
            {
                public Out(Component c) : base(c) { }
                /// <summary>
                /// Output is offered only while answers are owed, and each Write pays one back.
                /// </summary>
                public override bool CalculateCondition() => ((Partner)Component).pending > 0;
                public override void Write() => ((Partner)Component).pending--;
            }
        }

        private sealed class Chain : IDisposable
        {
            public readonly InMemoryHost Host;
            public readonly Partner Processor;
            public readonly Partner Controller;
            public readonly NotifierComponent.NotifierComponent Notifier;
            private readonly Scheduler scheduler = new Scheduler();
            private readonly CancellationTokenSource cts = new CancellationTokenSource();
            private readonly PluginServices services;
            private readonly IDisposable chequeTaskProcessor;
            private Task run = Task.CompletedTask;

            public Chain()
            {
                var (host, configuration) = TestHost.FreshHost();
                Host = host;
                host.Data.Users.Add(new User { Id = Guid.NewGuid(), Name = "Сервис", Pin = "PIN_PLACEHOLDER" });
                var settings = TestHost.Settings();
                services = new PluginServices(settings, host, TestHost.Logger);
                // As TordeNoPlugin does: the cash register monitor, registered with the host, handed to the Notifier.
                var monitor = new CashRegisterMonitor(services.OrderExternalDataClient, TestHost.Logger, null, settings, services.SharedOperationService, services.GtinHandler);
                // The registration is disposed in Dispose, after the scheduler has stopped.
                chequeTaskProcessor = host.RegisterChequeTaskProcessor(monitor);
                var components = TordeNoPlugin.AddComponents(scheduler, settings, services, host, host, configuration, new LightningConfigManagerClient(),
                    new ConfigurationValidationResult(new List<ValidationResult>()), null, monitor);
                Notifier = components.OfType<NotifierComponent.NotifierComponent>().Single();
                // The health-command mailbox only takes its start message and never answers.
                scheduler.AddComponent(new Partner(null, false, new StartMailHealthCommandData()));
                scheduler.AddComponent(new Partner(new CommandProcessorInitResultData { IsInitializedSuccess = true }, false, new InitCommandProcessorData()));
                // The processor answers every model call with the same GetInitialData result.
                Processor = new Partner(new PluginCallResultData { CallResult = ControllerHarness.Result("GetInitialData", new GetInitialDataCommandResult()) }, false,
                    new PluginCallModelData());
                // The controller sends StartInitModelData once at the start, then only takes
                // plugin data and notifications.
                Controller = new Partner(new StartInitModelData(), true, new PluginData(), new ControllerNotificationData());
                scheduler.AddComponent(Processor);
                scheduler.AddComponent(Controller);
            }

            /// <summary>
            /// The scheduler loop runs on its own long-running thread until cts is cancelled.
            /// </summary>
            public void Start() => run = Task.Factory.StartNew(() => scheduler.Start(cts.Token), TaskCreationOptions.LongRunning);

            public void Dispose()
            {
                // Opening the gate first lets a Work blocked on it return. Otherwise the 10 s wait
                // below could run out while Work still waits its 60 s.
                Processor.Gate.Set();
                cts.Cancel();
                // The wait is bounded, so disposal goes on even if the scheduler has not stopped.
                run.Wait(TimeSpan.FromSeconds(10));
                scheduler.Dispose();
                chequeTaskProcessor.Dispose();
                services.Dispose();
            }
        }

        [Fact]
        public void A_notification_that_comes_while_a_command_is_in_flight_waits_for_the_result_and_blocks_nothing()
        {
            using var chain = new Chain();
            // The gate is reset before Start, so the GetInitialData call stays with the processor
            // until the test opens it.
            chain.Processor.Gate.Reset();
            chain.Start();

            // GetInitialData is with the command processor when the Notifier, started at the end of the start-up,
            // hands on its first notification.
            PluginStartTests.WaitFor(() => chain.Processor.Has(t => t == nameof(PluginCallModelData)));
            PluginStartTests.WaitFor(() => chain.Notifier.SerializedNotificationData == "OrdersCountChanged 0");
            Thread.Sleep(500);
            // Two changes of an order of this terminal: the host raises each on the thread that submits it, which
            // the Notifier's one-slot handoff holds until the mediator has taken the notification before.
            var submits = Task.Run(() =>
            {
                var host = chain.Host;
                var cashier = host.Login("1111");
                var edit = host.CreateEditSession();
                var stub = edit.CreateOrder();
                var order = host.SubmitChanges(edit, cashier).Get(stub);
                foreach (var key in new[] { "first", "second" })
                {
                    edit = host.CreateEditSession();
                    edit.AddOrderExternalData(key, new Brarovo.Front.Api.Data.Common.ExternalDataItem(key), order);
                    host.SubmitChanges(edit, cashier);
                }
            });
            // The submits must finish while the command is still held, so an in-flight command
            // blocks no host thread for more than the one-slot handoff.
            Assert.True(submits.Wait(TimeSpan.FromSeconds(30)));
            chain.Processor.Gate.Set();

            PluginStartTests.WaitFor(() => chain.Controller.Has(t => t == "OrderChanged ") && chain.Controller.Taken.Count == 4);
            lock (chain.Controller.Taken)
                Assert.Equal(new[] { nameof(PluginData), "OrdersCountChanged 0", "OrderChanged ", "OrderChanged " }, chain.Controller.Taken);
        }

        [Fact]
        public void Opening_the_registers_day_reaches_the_controller()
        {
            using var chain = new Chain();
            chain.Start();
            PluginStartTests.WaitFor(() => chain.Controller.Has(t => t == "OrdersCountChanged 0"));

            chain.Host.OpenCafeSession(chain.Host.Login("2222"));

            const string type = "CashRegisterSessionStatusChanged ";
            PluginStartTests.WaitFor(() => chain.Controller.Has(t => t.StartsWith(type)));
            string status;
            lock (chain.Controller.Taken)
                status = chain.Controller.Taken.Single(t => t.StartsWith(type)).Substring(type.Length);
            // What follows the type is an XML CashRegisterSessionStateDto, whose SessionState
            // holds the status as an int.
            Assert.Equal((int)CashRegisterSessionStatus.Opened, XmlSerializerHelper.Deserialize<CashRegisterSessionStateDto>(status).SessionState);
        }

        [Fact]
        public void A_revision_published_to_the_configuration_manager_is_downloaded_and_applied_in_the_session()
        {
            using var terminal = new CommandProcessor.Terminal();
            var manager = terminal.Processor.ConfigManagerClient;
            var scheduler = new Scheduler();
            var components = TordeNoPlugin.AddComponents(scheduler, terminal.Settings, terminal.Services, terminal.Host, terminal.Host, terminal.Config, manager,
                new ConfigurationValidationResult(new List<ValidationResult>()), terminal.Processor.OrderCaches.SavedOrders, null, terminal.Processor.ConfigUpdateStateService);
            // A random revision keeps runs from meeting files left by others. This range, [1000,
            // 100000), never overlaps the next test's.
            var revision = new Random().Next(1000, 100000);
            var image = Path.Combine(ConfigurationHelper.GetProductAssetsDirectoryFullPath, $"revision{revision}.png");
            var backup = Path.Combine(ConfigurationHelper.GetLightningFrontApplicationDirectoryPath(), "backup-config", revision.ToString());
            using (var zip = new MemoryStream())
            {
                // leaveOpen keeps the stream usable, and the archive must be disposed before
                // ToArray so the zip is complete.
                using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
                using (var entry = archive.CreateEntry($"Assets/ProductAssets/revision{revision}.png").Open())
                    entry.Write(new byte[] { 1, 2, 3 });
                manager.PublishRevision(revision, zip.ToArray());
            }

            try
            {
                var data = components.OfType<ConfigurationDataComponent.ConfigurationDataComponent>().Single();
                data.RevisionNumber = revision;
                data.DownloadConfigurationData();
                Assert.True(data.DownloadResult.IsSuccessDownloaded);

                terminal.Ok("StartConfigUpdate");

                Assert.Equal(ConsumerReportTypeDto.Succeeded, manager.Reports.Last().ReportType);
                Assert.Equal(revision, manager.Reports.Last().ContextId);
                // Applying a revision first backs up ProductAssets under backup-config/<revision>.
                Assert.True(Directory.Exists(Path.Combine(backup, "ProductAssets")));
                Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(image));
            }
            finally
            {
                // The applied files live outside the temp folder, so they are removed here whether
                // the test passed or failed. The state is cleared as well.
                terminal.Processor.ConfigUpdateStateService.SetState(false, 0);
                File.Delete(image);
                File.Delete(Path.Combine(Path.GetTempPath(), "TordeNo", $"{revision}.zip"));
                if (Directory.Exists(backup))
                    Directory.Delete(backup, true);
                scheduler.Dispose();
            }
        }

        [Fact]
        public void A_revision_with_folder_entries_is_applied_over_a_tree_backed_up_whole_and_one_it_cannot_lay_out_fails()
        {
            using var terminal = new CommandProcessor.Terminal();
            var manager = terminal.Processor.ConfigManagerClient;
            var revision = new Random().Next(100000, 200000);
            var folders = new[] { "a", "b" }.Select(f => Path.Combine(ConfigurationHelper.GetProductAssetsDirectoryFullPath, f + revision)).ToList();
            var backup = Path.Combine(ConfigurationHelper.GetLightningFrontApplicationDirectoryPath(), "backup-config");
            // Writes the archive to the same TordeNo temp path the test above cleans up, then
            // calls SetState(true, context) for that revision.
            string Zip(int context, params string[] entries)
            {
                var path = Path.Combine(Path.GetTempPath(), "TordeNo", $"{context}.zip");
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                using (var archive = ZipFile.Open(path, ZipArchiveMode.Create))
                    foreach (var entry in entries)
                        archive.CreateEntry(entry);
                terminal.Processor.ConfigUpdateStateService.SetState(true, context);
                return path;
            }

            var zips = new List<string>();
            try
            {
                folders.ForEach(f => File.WriteAllText(Path.Combine(Directory.CreateDirectory(f).FullName, "logo.png"), f));
                // Folder entries, ending in "/", must be accepted alongside the file entry.
                zips.Add(Zip(revision, "Assets/", "Assets/ProductAssets/", $"Assets/ProductAssets/a{revision}/new.png"));
                terminal.Ok("StartConfigUpdate");
                Assert.Equal(ConsumerReportTypeDto.Succeeded, manager.Reports.Last().ReportType);
                Assert.True(File.Exists(Path.Combine(folders[0], "new.png")));
                foreach (var f in folders)
                    Assert.Equal(f, File.ReadAllText(Path.Combine(backup, revision.ToString(), "ProductAssets", Path.GetFileName(f), "logo.png")));

                // a file stands where the entry needs a folder
                zips.Add(Zip(revision + 1, $"Assets/ProductAssets/a{revision}/logo.png/new.png"));
                terminal.Error("StartConfigUpdate");
                Assert.Equal(ConsumerReportTypeDto.Failed, manager.Reports.Last().ReportType);
            }
            finally
            {
                terminal.Processor.ConfigUpdateStateService.SetState(false, 0);
                // Both revisions' backups are removed, along with the test's own folders.
                folders.Concat(new[] { Path.Combine(backup, revision.ToString()), Path.Combine(backup, (revision + 1).ToString()) })
                    .Where(Directory.Exists).ToList().ForEach(d => Directory.Delete(d, true));
                zips.ForEach(File.Delete);
            }
        }
    }
}
