using System;
using System.Collections.Generic;
using System.Threading;
using Brarovo.Front.Api.TordeNo.Common.Configuration;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Dto;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Common.Perfromance;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using ComponentBase;
using Entities.DirtyModels;
using Entities.Enums;
using InterComponentContracts.Datas;
using NLog;

namespace TordeNo.Tests.View
{
    /// <summary>
    /// The view (036) on the real scheduler with the shipped configuration, between a controller
    /// stand-in that sends the queued screens and an input mailbox stand-in that sends the queued
    /// presses; what the view hands on is collected.
    /// </summary>
    internal sealed class ViewRig
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Drained first in, first out: screens and presses reach the view in the order Show and
        /// Press queued them.
        /// </summary>
        private readonly Queue<ViewData> screens = new Queue<ViewData>();
        private readonly Queue<InputData> presses = new Queue<InputData>();

        public readonly List<string> Frames = new List<string>();
        public readonly List<string> Actions = new List<string>();

        static ViewRig()
        {
            // Runs once for the type, before any rig is built, so exception messages are loaded
            // before the view first runs.
            ExceptionMessageProvider.Initialize(ConfigurationHelper.GetExceptionMessagesFileFullPath(), Logger);
        }

        public static ViewData Screen(WindowState state, string screen = "Обед", Action<ViewData> set = null)
        {
            var data = new ViewData
            {
                WindowState = state,
                Screen = screen,
                DefaultScreen = "Обед",
                DisplayedStopListItemsSerialized = XmlSerializerHelper.Serialize(new List<StopListItem>())
            };
            // Every PriceCategory value gets an entry, empty by default, so no category is left
            // without a key.
            foreach (PriceCategory category in Enum.GetValues(typeof(PriceCategory)))
            {
                data.AllowedPriceCategoriesCombosLists[category] = string.Empty;
            }

            // Runs after all defaults are set, so a test can override any of them, including the
            // category entries.
            set?.Invoke(data);
            return data;
        }

        public ViewRig Show(ViewData data)
        {
            screens.Enqueue(data);
            return this;
        }

        public ViewRig Press(string userAction, string modalUserAction = "")
        {
            // A fresh ActionGuid for each press, so pressing the same action twice still gives two
            // distinct inputs.
            var input = new CombinedInput { UserAction = userAction, ModalUserAction = modalUserAction, ActionGuid = Guid.NewGuid() };
            presses.Enqueue(new InputData { serializedInput = XmlSerializerHelper.Serialize(input) });
            return this;
        }

        public ViewRig Run()
        {
            var settings = new Settings(new CalvaraConfigurationProvider(ConfigurationHelper.GetSettingsFileFullPath(), Logger));
            var screensProvider = new ScreensProvider(ConfigurationHelper.GetScreenSystemFileFullPath(), ConfigurationHelper.GetScreenProductFileFullPath(), Logger);
            var scheduler = new Scheduler();
            scheduler.AddComponent(new ViewComponent.ViewComponent(settings, new PerformanceActionLoggerWrapper(), screensProvider));
            scheduler.AddComponent(new Sender<ViewData>(screens));
            scheduler.AddComponent(new Sender<InputData>(presses));
            scheduler.AddComponent(new Sink<ActionToBuffer>(d => Frames.Add(d.serializedAction)));
            scheduler.AddComponent(new Sink<ControllerUserActionData>(d => Actions.Add(d.controllerUserAction)));
            scheduler.Start(CancellationToken.None);
            return this;
        }

        /// <summary>
        /// Throws if the view has sent no frame yet.
        /// </summary>
        public TwoWindows Last => XmlSerializerHelper.Deserialize<TwoWindows>(Frames[^1]);

        private sealed class Sender<T> : Component where T : Data, new()
        {
            public Sender(Queue<T> queue) => Messages.Add(new Output(this, queue));

            private sealed class Output : OutputMessage
            {
                private readonly Queue<T> queue;

                public Output(Component c, Queue<T> queue) : base(c)
                {
                    this.queue = queue;
                    // One Data instance for the life of the message; Write copies into it rather
                    // than replacing it.
                    Data = new T();
                }

                /// <summary>
                /// True only while something is queued, so Write never dequeues from an empty
                /// queue.
                /// </summary>
                public override bool CalculateCondition() => queue.Count > 0;

                public override void Write() => Data.Copy(queue.Dequeue());
            }
        }

        private sealed class Sink<T> : Component where T : Data, new()
        {
            public Sink(Action<T> take) => Messages.Add(new Input(this, take));

            private sealed class Input : InputMessage
            {
                private readonly Action<T> take;

                public Input(Component c, Action<T> take) : base(c)
                {
                    this.take = take;
                    Data = new T();
                }

                public override bool CalculateCondition() => true;

                /// <summary>
                /// Always the same Data instance, so take must copy out whatever it keeps.
                /// </summary>
                public override void Read() => take((T)Data);
            }
        }
    }
}
