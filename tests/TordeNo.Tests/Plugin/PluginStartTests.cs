using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Host;
using Brarovo.Front.Api.LightningConfigManager.Contracts;
using Brarovo.Front.Api.TordeNo;
using Brarovo.Front.Api.TordeNo.Configuration.Models;
using ComponentBase;
using Entities.Enums;
using Entities.Models;
using InterComponentContracts.Datas;
using InterComponentContracts.Dto;
using TordeNo.Tests.Services;
using Xunit;

namespace TordeNo.Tests.Plugin
{
    [Collection("Host")]
    public class PluginStartTests
    {
        /// <summary>
        /// Takes what the mediator sends and answers once with the given data. It stands for partners
        /// that can't run here: the health-command mailbox (Windows-only), the command processor (003)
        /// and the controller (001) that the model hands notifications to.
        /// </summary>
        private sealed class Partner : Component
        {
            private bool answering;
            public readonly List<string> Notifications = new List<string>();

            public Partner(Data input, Data answer = null)
            {
                Messages.Add(new In(this) { Data = input });
                if (answer != null)
                    Messages.Add(new Out(this) { Data = answer });
            }

            private sealed class In : InputMessage
            {
                public In(Component c) : base(c) { }
                public override bool CalculateCondition() => !((Partner)Component).answering;
                public override void Read()
                {
                    var partner = (Partner)Component;
                    partner.answering = partner.Messages.Count > 1;
                    if (Data is ControllerNotificationData notification)
                        lock (partner.Notifications) partner.Notifications.Add(notification.NotificationType + " " + notification.NotificationContent);
                }
            }

            private sealed class Out : OutputMessage
            {
                public Out(Component c) : base(c) { }
                public override bool CalculateCondition() => ((Partner)Component).answering;
                public override void Write() => ((Partner)Component).answering = false;
            }
        }

        internal static void WaitFor(Func<bool> condition)
        {
            var until = DateTime.Now.AddSeconds(60);
            while (!condition() && DateTime.Now < until)
                Thread.Sleep(50);
            Assert.True(condition());
        }

        [Fact]
        public void The_plugin_components_run_the_start_up_against_the_host_and_a_stop_list_change_reaches_the_mediator()
        {
            var (host, _) = TestHost.FreshHost();
            var settings = TestHost.Settings();
            settings.PluginSettings.LightningConfigManagerFeatureEnabled = true;
            var secondary = new CashConfiguration(false, CashTypes.Counter_WithCashRegister, host.Data.HostTerminal, "Касса 2", "Касса 1", 1);
            var scheduler = new Scheduler();
            var components = TordeNoPlugin.AddComponents(scheduler, settings, new Brarovo.Front.Api.TordeNo.PluginServices(settings, host, TestHost.Logger), host, host, secondary, new LightningConfigManagerClient(),
                new ConfigurationValidationResult(new List<ValidationResult>()));
            scheduler.AddComponent(new Partner(new StartMailHealthCommandData()));
            scheduler.AddComponent(new Partner(new InitCommandProcessorData(), new CommandProcessorInitResultData { IsInitializedSuccess = true }));
            scheduler.AddComponent(new Partner(new PluginCallModelData(), new PluginCallResultData { CallResult = Controller.ControllerHarness.Result("GetInitialData", new GetInitialDataCommandResult()) }));
            scheduler.AddComponent(new Partner(new PluginData()));
            var controller = new Partner(new ControllerNotificationData());
            scheduler.AddComponent(controller);
            var mediator = components.OfType<MediatorComponent.MediatorComponent>().Single();
            // The controller's start of the model: the model hands on notifications once its initial data is in.
            components.OfType<ModelComponent.ModelComponent>().Single().InputStartInitModelAction();

            // The mailbox components are refused on Linux and left out; the others run.
            Assert.DoesNotContain(components, c => c is MailHealthCommandComponent.MailHealthCommandComponent);
            using var cts = new CancellationTokenSource();
            var run = Task.Factory.StartNew(() => scheduler.Start(cts.Token), TaskCreationOptions.LongRunning);
            try
            {
                // The mediator waits for commands only once every start-up stage has completed.
                WaitFor(mediator.InputMailCommandCondition);

                var burger = host.Data.Products.Single(p => p.Id == TestHost.Burger);
                string StopList() { lock (controller.Notifications) return controller.Notifications.FirstOrDefault(n => n.StartsWith("StopListProductsRemainingAmountsChanged <")); }
                // The notifier subscribes when the mediator starts it, which can come just after the mediator
                // waits for commands: the change is made again until it is heard.
                WaitFor(() => { host.SetStopListBalance(burger, null, 0); return StopList() != null; });
                Assert.Contains(burger.Number, StopList());
            }
            finally
            {
                cts.Cancel();
                scheduler.Dispose();
                run.Wait(TimeSpan.FromSeconds(10));
            }
        }
    }
}
