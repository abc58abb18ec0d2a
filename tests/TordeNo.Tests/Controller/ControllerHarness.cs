using System;
using System.Linq;
using BusinessLogicComponent;
using ComponentBase;
using Entities.Enums;
using InterComponentContracts.Datas;
using InterComponentContracts.Dto;
using InterComponentContracts.Dto.Order;
using Brarovo.Front.Api.TordeNo.Common.Configuration;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Common.Perfromance;
using NLog;

namespace TordeNo.Tests.Controller
{
    /// <summary>
    /// Plays the view and the model around the real controller: each transfer runs the
    /// controller's own messages the way the scheduler pairs them (Write, Copy, Read, Work).
    /// </summary>
    internal sealed class ControllerHarness
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public readonly BusinessLogicControllerComponent Controller;

        public ControllerHarness()
        {
            ExceptionMessageProvider.Initialize(ConfigurationHelper.GetExceptionMessagesFileFullPath(), Logger);
            var settings = new Settings(new CalvaraConfigurationProvider(ConfigurationHelper.GetSettingsFileFullPath(), Logger));
            var screens = new ScreensProvider(ConfigurationHelper.GetScreenSystemFileFullPath(), ConfigurationHelper.GetScreenProductFileFullPath(), Logger);
            Controller = new BusinessLogicControllerComponent(settings, new PerformanceActionLoggerWrapper(), screens);
            Controller.InitComponent();
        }

        /// <summary>The controller's next output of the given kind, or null when it has none.</summary>
        public T Take<T>() where T : Data
        {
            var message = Controller.Messages.OfType<OutputMessage>().Single(m => m.Data is T);
            if (!message.CalculateCondition())
                return null;
            message.Write();
            var copy = (T)Activator.CreateInstance(typeof(T));
            copy.Copy(message.Data);
            message.Work();
            return copy;
        }

        public void Give<T>(T data) where T : Data
        {
            var message = Controller.Messages.OfType<InputMessage>().Single(m => m.Data is T);
            if (!message.CalculateCondition())
                throw new InvalidOperationException($"The controller does not take {typeof(T).Name} in state {Controller.ComponentState}.");
            message.Data.Copy(data);
            message.Read();
            message.Work();
        }

        /// <summary>Starts the input receiver and the model, then hands the controller the model's initial data.</summary>
        public void Start(GetInitialDataCommandResult initialData)
        {
            Take<StartInputReceiverData>();
            Take<StartInitModelData>();
            Give(new PluginData { callResult = Result("GetInitialData", initialData) });
        }

        /// <summary>A press as the view sends it; returns the screen the controller draws next.</summary>
        public ViewData Press(string action, string managerId = "", string managerCode = "")
        {
            Give(new ControllerUserActionData { controllerUserAction = action, actionGuid = Guid.NewGuid(), managerId = managerId, managerCode = managerCode });
            return Take<ViewData>();
        }

        /// <summary>The command the controller sends to the model next, or null.</summary>
        public string Call() => Take<CallModelData>()?.function;

        /// <summary>Hands the controller the model's reply and returns the screen it draws next.</summary>
        public ViewData Answer(string callResult)
        {
            Give(new CallResultData { callResult = callResult });
            return Take<ViewData>();
        }

        public static string Result<TValue>(string command, TValue value) where TValue : class => XmlSerializerHelper.Serialize(
            new CommandResult(command) { CommandResultType = CommandResultTypes.Ok, Value = XmlSerializerHelper.Serialize(value) });
    }
}
