/*
 * Connects the front's views to another process through mailbox-based components. Start runs once
 * per instance: it stores the argument as Id and, only when that argument is empty or whitespace,
 * builds the components, registers them on one scheduler and starts it on a pool thread. View
 * actions from the action component are passed on through Event.
 */
using System;
using System.Threading;
using ComponentsLightning;
using InterProcessCommunication;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Configuration;
using Brarovo.Front.Api.TordeNo.Common.Perfromance;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using FrontLightning.Common.Communication.Interfaces;

namespace FrontLightning.Common.Communication
{
    public class Agent : IAgent
    {
        private bool isIntit = false;
        private readonly Settings settings;
        private readonly IScreensProvider screensProvider;
        public string Id { get; private set; }

        public Semaphore emptyView { get; set; }
        public Semaphore fullView { get; set; }


        public ViewComponentUserActions UserActionsComponent { get; private set; }

        public event IAgent.AgentEventHandler Event;


        public Agent(ISettings settings,
            IScreensProvider screensProvider)
        {
            // A no-op handler keeps Event non-null, so the forwarding lambda can call it even with
            // no subscriber.
            Event += (Window i, ModalWindow j, Guid k) => { };
            // Only the concrete Settings type is accepted; any other ISettings implementation
            // throws as if it were null.
            this.settings = settings as Settings ?? throw new ArgumentNullException(nameof(settings));
            this.screensProvider = screensProvider ?? throw new ArgumentNullException(nameof(screensProvider));
        }

        private void StartComponentsPOS()
        {
            // emptyView starts with its one slot free and fullView with none, so a first wait on
            // fullView blocks until it is released.
            this.emptyView = new Semaphore(1, 1);
            this.fullView = new Semaphore(0, 1);
            // One mailbox factory is shared by the screen, input and health-check components, and
            // each also gets the AgentEnabled flag.
            var mailBoxFactory = new MailBoxFactory(null, null);
            var scheduler = new Scheduler();

            var perform = new PerformanceActionLoggerWrapper();
            var actionComponent = new ViewActionComponent((wnd, modal, guid) => { Event(wnd, modal, guid); },
                screensProvider, perform);
            var receiverComponent = new ScreenReceiverComponent(mailBoxFactory, settings.PluginSettings.AgentEnabled);
            var positionSenderComponent =
                new MailInputSenderComponent(mailBoxFactory, settings.PluginSettings.AgentEnabled);
            var pluginSettingsComponent = new UIControllerComponent(settings);
            UserActionsComponent = new ViewComponentUserActions(emptyView, fullView, scheduler, perform);
            var healthCheckReceiverComponent =
                new HealthCheckReceiverComponent(mailBoxFactory, settings.PluginSettings.AgentEnabled);
            var healthCheckSenderComponent =
                new HealthCheckSenderComponent(mailBoxFactory, settings.PluginSettings.AgentEnabled);

            var viewComponentBuffer = new ViewComponentBuffer();

            var tickerComponent = new TickerComponent();
            scheduler.AddComponent(actionComponent);
            scheduler.AddComponent(receiverComponent);
            scheduler.AddComponent(positionSenderComponent);
            scheduler.AddComponent(pluginSettingsComponent);
            scheduler.AddComponent(UserActionsComponent);
            scheduler.AddComponent(healthCheckReceiverComponent);
            scheduler.AddComponent(healthCheckSenderComponent);
            scheduler.AddComponent(viewComponentBuffer);
            scheduler.AddComponent(tickerComponent);

            // The pool thread lets Start return without waiting on scheduler.Start.
            ThreadPool.QueueUserWorkItem(o => { scheduler.Start(); });
        }

        public void Start(string argument)
        {
            // Later calls are ignored even with a different argument. With a non-empty argument
            // only Id is set, so UserActionsComponent and both semaphores stay null.
            if (!isIntit)
            {
                Id = argument;
                isIntit = true;

                if (string.IsNullOrWhiteSpace(argument))
                {
                    StartComponentsPOS();
                }
            }
        }
    }
}
