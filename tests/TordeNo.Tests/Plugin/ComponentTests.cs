using System;
using System.IO;
using System.Linq;
using Brarovo.Front.Api.LightningConfigManager.Contracts;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Common.Perfromance;
using ConfigurationDataComponent;
using InterComponentContracts.Dto;
using InterComponentServices;
using PhotoService;
using TordeNo.Tests.Services;
using Xunit;

namespace TordeNo.Tests.Plugin
{
    /// <summary>
    /// Tests in the "Host" collection run one after another, never in parallel, because they share
    /// TestHost.
    /// </summary>
    [Collection("Host")]
    public class ComponentTests
    {
        [Fact]
        public void The_mailbox_components_are_refused_off_Windows()
        {
            var log = TestHost.Logger;
            // Each constructor is asserted on its own, so any one mailbox component that stops
            // throwing fails the test.
            Assert.Throws<PlatformNotSupportedException>(() => new InputReceiverComponent.InputReceiverComponent(log, false));
            Assert.Throws<PlatformNotSupportedException>(() => new MailHealthCommandComponent.MailHealthCommandComponent(log, false));
            Assert.Throws<PlatformNotSupportedException>(() => new MailHealthResultComponent.MailHealthResultComponent(log, false));
            Assert.Throws<PlatformNotSupportedException>(() => new MailScreenSenderComponent.MailScreenSenderComponent(log, false));
        }

        [Fact]
        public void The_view_action_buffer_sends_the_actions_in_the_order_they_came()
        {
            var buffer = new ViewActionBufferComponent.ViewActionBufferComponent();
            buffer.InitComponent();
            foreach (var action in new[] { "first", "second" })
            {
                buffer.SerializedAction = action;
                buffer.InputAction();
            }

            // The buffer is first in, first out: SerializedActions[0] is the oldest action and
            // OutputActionAction takes it off.
            Assert.Equal("first", buffer.SerializedActions[0]);
            buffer.OutputActionAction();
            Assert.Equal("second", buffer.SerializedActions[0]);
            buffer.OutputActionAction();
            // Once both actions are sent the buffer is empty, and an empty buffer must offer
            // nothing to send.
            Assert.False(buffer.OutputActionCondition());
        }

        [Fact]
        public void The_main_terminal_wait_reports_the_link_when_it_changes_or_the_time_is_up()
        {
            var (host, _) = TestHost.FreshHost();
            var wait = new MainTerminalWaitComponent.MainTerminalWaitComponent(host, TestHost.Logger, 0);
            wait.InitComponent();

            // IsMainTerminalAvailable follows host.MainTerminalConnected at each WaitStatusChanged
            // call, in both directions.
            host.MainTerminalConnected = false;
            wait.WaitStatusChanged();
            Assert.False(wait.IsMainTerminalAvailable);
            host.MainTerminalConnected = true;
            wait.WaitStatusChanged();
            Assert.True(wait.IsMainTerminalAvailable);
        }

        [Fact]
        public void The_custom_data_wait_writes_a_test_value_and_keeps_the_terminals_own_data()
        {
            var (host, config) = TestHost.FreshHost();
            // Data already written under Cashier{TerminalId:D} must survive the wait's own test
            // write.
            host.AddOrUpdateCustomData($"Cashier{config.TerminalId:D}", "Иванова");
            var wait = new CustomDataServiceWaitComponent.CustomDataServiceWaitComponent(host, TestHost.Logger, config.TerminalId, 0);
            wait.InitComponent();

            wait.WaitAction();

            Assert.True(wait.IsAvailable);
            // The wait checks the service by writing under this fixed key, so the key's value is
            // left on the host.
            Assert.StartsWith("This is a test message", host.TryGetCustomData("CustomDataServiceWaitComponent_TestKey"));
            Assert.Equal("Иванова", host.TryGetCustomData($"Cashier{config.TerminalId:D}"));
        }

        [Fact]
        public void The_configuration_data_worker_downloads_a_published_revision_and_reports_a_missing_one()
        {
            var (host, config) = TestHost.FreshHost();
            var manager = new LightningConfigManagerClient();
            var state = new ConfigUpdateStateService(host, TestHost.Logger, config);
            var temp = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), $"tordeno-{Guid.NewGuid():N}")).FullName;
            // The same temp folder is passed for both folder arguments, so revision 7 lands as
            // "<temp>/7.zip".
            var worker = new ConfigurationDataWorker(TestHost.Logger, manager, state, 1, temp, temp, ConfigurationHelper.XmlProductFileName);
            manager.PublishRevision(7, new byte[] { 1, 2, 3 });

            Assert.True(worker.WaitLightningConfigManagerInit());
            worker.CheckVersion();
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(temp, "7.zip")));
            // A successful CheckVersion leaves a state that FindState reports as true.
            Assert.True(state.FindState());
            // Revision 8 was never published, so preparing it must fail and leave an Error report
            // with the manager.
            Assert.False(worker.PrepareNewConfigurationData(8));
            Assert.Equal(ConsumerReportTypeDto.Error, manager.Reports.Last().ReportType);

            // With the manager not running, the init wait must return false rather than wait on.
            manager.IsRunning = false;
            Assert.False(worker.WaitLightningConfigManagerInit());
        }

        [Fact]
        public void The_model_sends_the_init_command_and_runs_photo_commands_itself()
        {
            var settings = TestHost.Settings();
            using var photos = new PhotoServiceStandIn(settings.Common.PhotoServiceUrl, settings.Common.CameraName);
            var model = new ModelComponent.ModelComponent(settings, new PerformanceActionLoggerWrapper());
            model.InitComponent();

            model.InputStartInitModelAction();
            // A command is its name, a space, then its arguments, so a command with no arguments
            // keeps the trailing space.
            Assert.Equal("GetInitialData ", model.OneCommand);
            model.OutputOneCommandAction();
            model.CallResult = "<initial/>";
            model.InputResultContentAction();
            Assert.True(model.OutputPluginDataCondition());
            model.OutputPluginDataAction();

            var order = Guid.NewGuid();
            // Function may hold several commands, one per line. Photo commands get their answer
            // straight in CallResult, with no OneCommand round trip.
            model.Function = $"TakePhoto {order}\nGetPhoto {order}";
            model.InputCallModelAction();
            Assert.True(model.OutputCallResultCondition());
            var photo = model.CallResult.Deserialize<CommandResult>();
            Assert.Equal(CommandResultTypes.Ok, photo.CommandResultType);
            // Value carries the photo as base64, so it has to decode to at least one byte.
            Assert.NotEmpty(Convert.FromBase64String(photo.Value));
            model.OutputCallResultAction();

            // Deleting a photo under an order id never taken gives PhotoNotFound rather than
            // success.
            model.Function = $"DeletePhoto {Guid.NewGuid()}";
            model.InputCallModelAction();
            Assert.Equal(CommandResultErrorCodes.PhotoNotFound, model.CallResult.Deserialize<CommandResult>().ErrorCode);
        }
    }
}
