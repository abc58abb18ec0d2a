/*
 * Drives MediatorComponent and CashTerminalDependencyTracker by hand, calling their condition,
 * action and result methods in the order a scheduler would, with no scheduler running. Each
 * mediator is built together with its own tracker from a CashConfiguration and Settings, so a test
 * can set the availability flags the mediator reads and then check the stage statuses written to
 * the tracker. StartedMediator plays the whole start-up of a main terminal without a cash
 * register. The tests cover which stages a configuration needs, the order of stage statuses,
 * start-up ordering, the restart when the main terminal is lost, stop list refreshes and the
 * notification queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Configuration.Models;
using Entities.Enums;
using Entities.Models;
using MediatorComponent;
using NLog;
using Xunit;

namespace TordeNo.Tests.Plugin
{
    public class MediatorTests
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// isMain chooses the terminal name between "Касса 1" and "Касса 2", and withRegister
        /// chooses the cash type and passes 1 rather than null as the last argument; the fifth
        /// argument is "Касса 1" in both cases.
        /// </summary>
        internal static CashConfiguration Configuration(bool isMain, bool withRegister) =>
            new CashConfiguration(isMain, withRegister ? CashTypes.Counter_WithCashRegister : CashTypes.Counter_WithoutCashRegister,
                Guid.NewGuid(), isMain ? "Касса 1" : "Касса 2", "Касса 1", withRegister ? 1 : null);

        /// <summary>
        /// Loads a fresh Settings on each call so that changing the two flags never carries over
        /// into another test; configManager and kitchens control the configuration-data and KDS
        /// balancer stages that the tracker test checks.
        /// </summary>
        internal static Settings Settings(bool configManager = false, bool kitchens = false)
        {
            var settings = PluginTestHost.LoadSettings();
            settings.PluginSettings.LightningConfigManagerFeatureEnabled = configManager;
            settings.PluginSettings.MultiKitchenEnabled = kitchens;
            return settings;
        }

        /// <summary>
        /// An empty validation result, handed to every mediator.
        /// </summary>
        private static readonly ConfigurationValidationResult NoErrors = new ConfigurationValidationResult(new List<ValidationResult>());

        /// <summary>
        /// The same configuration and settings go to both objects, and the tracker is passed into
        /// the mediator so that the test can read what the mediator writes into it. InitComponent
        /// runs before any action is called.
        /// </summary>
        private static (MediatorComponent.MediatorComponent mediator, CashTerminalDependencyTracker tracker) Mediator(CashConfiguration configuration, Settings settings)
        {
            var tracker = new CashTerminalDependencyTracker(Logger, configuration, settings, null);
            var mediator = new MediatorComponent.MediatorComponent(configuration, settings, tracker, NoErrors);
            mediator.InitComponent();
            return (mediator, tracker);
        }

        /// <summary>Runs the start-up of a main terminal without a cash register up to the waiting state.</summary>
        private static MediatorComponent.MediatorComponent StartedMediator()
        {
            var (mediator, _) = Mediator(Configuration(true, false), Settings());
            // A main terminal without a register has no main-terminal or cash-register stage, so
            // start-up goes straight from the health command to the custom data service.
            mediator.OutputMailHealthCommandStartAction();
            mediator.WaitCustomDataServiceMsgAction();
            // Each availability flag is set between the wait action and the processing of its
            // result, because the Process...Result methods read the flag.
            mediator.IsCustomDataServiceAvailable = true;
            mediator.ProcessCustomDataServiceWaitIsOverResult();
            mediator.OutputStopListCacheCommandAction();
            mediator.InputStopListCacheResultAction();
            mediator.OutputProductCacheCommandAction();
            mediator.InputProductCacheResultAction();
            mediator.InitCommandProcessorComponentMsgAction();
            mediator.IsCommandProcessorInitializedSuccess = true;
            mediator.ProcessCommandProcessorInitResult();
            mediator.OutputModelNotifierStartAction();
            return mediator;
        }

        [Fact]
        public void The_tracker_leaves_out_the_stages_the_configuration_does_not_need()
        {
            var full = new CashTerminalDependencyTracker(Logger, Configuration(false, true), Settings(true, true), null);
            var least = new CashTerminalDependencyTracker(Logger, Configuration(true, false), Settings(), null);

            // The fullest setup (secondary terminal, register, config manager, kitchens) tracks
            // every InitializableStageId value, while the leanest tracks 5 of them.
            Assert.Equal(Enum.GetValues<InitializableStageId>().Length, full.GetCurrentStatus().Count);
            Assert.Equal(5, least.GetCurrentStatus().Count);
            // Stages that a configuration leaves out are not in the tracker at all, so asking for
            // their state throws instead of returning NotRunning.
            foreach (var left in new[] { InitializableStageId.WaitingForTheMainTerminal, InitializableStageId.WaitingCashRegister,
                         InitializableStageId.WaitForInitialConfigurationData, InitializableStageId.WaitKdsBalancer })
                Assert.Throws<KeyNotFoundException>(() => least.GetComponentState(left));
        }

        [Fact]
        public void A_failed_stage_stays_failed_on_restart_and_may_still_complete()
        {
            var tracker = new CashTerminalDependencyTracker(Logger, Configuration(true, false), Settings(), null);
            const InitializableStageId stage = InitializableStageId.WaitingCustomDataService;

            // A stage still in NotRunning can't be completed; it has to be marked in progress
            // first.
            Assert.Throws<InvalidOperationException>(() => tracker.MarkAsCompleted(stage));
            tracker.MarkAsInProgress(stage);
            tracker.MarkAsFailed(stage, "first");
            // The second failure doesn't replace the first message: the single Error entry still
            // reads "first".
            tracker.MarkAsFailed(stage, "second");
            // Restarting a failed stage leaves its status as Error.
            tracker.MarkAsInProgress(stage);
            Assert.Equal("first", tracker.GetCurrentStatus().Single(s => s.Status == InitializationStageStatus.Error).ResultMessage);
            // From this state a completion with a warning throws, while the plain completion on
            // the next line succeeds.
            Assert.Throws<InvalidOperationException>(() => tracker.MarkAsCompletedWithWarning(stage, "late"));
            tracker.MarkAsCompleted(stage);
            Assert.Equal(InitializationStageStatus.Completed, tracker.GetComponentState(stage));
        }

        [Fact]
        public void Start_up_waits_for_the_main_terminal_then_orders_the_stages_and_starts_over_when_it_is_lost()
        {
            // A secondary terminal with a register and the config manager enabled adds the
            // main-terminal wait, the cash register and the initial configuration data stages.
            var (mediator, tracker) = Mediator(Configuration(false, true), Settings(configManager: true));
            Assert.True(mediator.OutputMailHealthCommandStartCondition());
            mediator.OutputMailHealthCommandStartAction();
            // The cash register can't be initialised until the main terminal has been reported
            // available.
            Assert.False(mediator.InitCashRegisterComponentMsgCondition());

            mediator.WaitMainTerminalStatusChangedMsgAction();
            mediator.IsMainTerminalAvailable = true;
            mediator.ProcessMainTerminalWaitIsOverResult();
            Assert.True(mediator.InitCashRegisterComponentMsgCondition());
            // A repeated report of an available terminal leaves its completed stage as it is.
            mediator.ProcessMainTerminalWaitIsOverResult();
            Assert.Equal(InitializationStageStatus.Completed, tracker.GetComponentState(InitializableStageId.WaitingForTheMainTerminal));
            Assert.True(mediator.WaitCustomDataServiceMsgCondition());
            Assert.True(mediator.WaitLightningConfigurationManagerCondition());
            // The command processor waits for the custom data service.
            Assert.False(mediator.InitCommandProcessorComponentMsgCondition());
            mediator.WaitCustomDataServiceMsgAction();
            mediator.IsCustomDataServiceAvailable = true;
            mediator.ProcessCustomDataServiceWaitIsOverResult();
            Assert.True(mediator.InitCommandProcessorComponentMsgCondition());

            // An unanswering cash register fails its stage; a silent configuration manager only warns.
            mediator.InitCashRegisterComponentMsgAction();
            mediator.IsCashRegisterAvailable = false;
            mediator.ProcessCashRegisterInitResult();
            mediator.WaitLightningConfigurationManagerAction();
            mediator.ProcessConfigurationDataComponentInitResult();
            Assert.Equal(InitializationStageStatus.Error, tracker.GetComponentState(InitializableStageId.WaitingCashRegister));
            Assert.Equal(InitializationStageStatus.CompletedWithWarnings, tracker.GetComponentState(InitializableStageId.WaitForInitialConfigurationData));

            // Losing the main terminal resets every stage except WaitForConfigCheck to NotRunning,
            // closes the custom data wait and opens the main-terminal wait again.
            mediator.IsMainTerminalAvailable = false;
            mediator.ProcessMainTerminalWaitIsOverResult();
            Assert.All(tracker.GetCurrentStatus().Where(s => s.StageName != InitializableStageId.WaitForConfigCheck.ToPresentationString()),
                s => Assert.Equal(InitializationStageStatus.NotRunning, s.Status));
            Assert.False(mediator.WaitCustomDataServiceMsgCondition());
            Assert.True(mediator.MainTerminalWaitIsOverMsgCondition());
        }

        [Fact]
        public void A_failed_stage_stays_reported_and_completes_when_its_part_comes_back()
        {
            var (mediator, tracker) = Mediator(Configuration(false, false), Settings());
            mediator.OutputMailHealthCommandStartAction();
            mediator.WaitMainTerminalStatusChangedMsgAction();
            // IsMainTerminalAvailable is never set here. After two reports the stage holds an
            // Error with MainCashRegisterTimeout, and the later stages stay closed.
            mediator.ProcessMainTerminalWaitIsOverResult();
            mediator.ProcessMainTerminalWaitIsOverResult();
            Assert.Equal(CriticalMessages.MainCashRegisterTimeout,
                tracker.GetCurrentStatus().Single(s => s.Status == InitializationStageStatus.Error).ResultMessage);
            Assert.False(mediator.WaitCustomDataServiceMsgCondition());

            mediator.IsMainTerminalAvailable = true;
            mediator.ProcessMainTerminalWaitIsOverResult();
            Assert.Equal(InitializationStageStatus.Completed, tracker.GetComponentState(InitializableStageId.WaitingForTheMainTerminal));

            // A failed custom data stage is asked again, and a later answer completes it.
            mediator.WaitCustomDataServiceMsgAction();
            // With the service still unavailable, the result leaves the custom data wait open, so
            // it is asked again.
            mediator.ProcessCustomDataServiceWaitIsOverResult();
            Assert.True(mediator.WaitCustomDataServiceMsgCondition());
            mediator.WaitCustomDataServiceMsgAction();
            mediator.IsCustomDataServiceAvailable = true;
            Assert.True(mediator.CustomDataServiceWaitIsOverMsgCondition());
            mediator.ProcessCustomDataServiceWaitIsOverResult();
            Assert.True(mediator.InitCommandProcessorComponentMsgCondition());
        }

        [Fact]
        public void When_all_stages_complete_the_notifier_is_started_once_and_the_mediator_waits()
        {
            var mediator = StartedMediator();

            // The notifier has already been started, so its condition is false. Mail commands are
            // accepted, and no stop list refresh is pending.
            Assert.False(mediator.OutputModelNotifierStartCondition());
            Assert.True(mediator.InputMailCommandCondition());
            Assert.False(mediator.OutputStopListCacheCommandCondition());
        }

        [Fact]
        public void A_change_notice_refreshes_the_cache_once_more_if_it_came_during_a_refresh()
        {
            var mediator = StartedMediator();
            // MailContent holds the notification type, a space and then the content.
            mediator.MailContent = "StopListProductsRemainingAmountsChanged Stop list was changed";
            // A stop-list notice first starts a cache refresh and holds the mail back until the
            // new list is in.
            mediator.InputNotificationAction();
            Assert.True(mediator.OutputStopListCacheCommandCondition());
            Assert.False(mediator.SendMailContentCondition());

            mediator.OutputStopListCacheCommandAction();
            // A notice that arrives during the refresh starts no second command now; after the
            // result is in and the mail is sent, the refresh condition is true again.
            mediator.InputNotificationAction();
            Assert.False(mediator.OutputStopListCacheCommandCondition());
            Assert.True(mediator.InputStopListCacheResultCondition());
            mediator.CacheStopList = "<list/>";
            mediator.InputStopListCacheResultAction();

            Assert.True(mediator.SendMailContentCondition());
            // Everything after the type is replaced by the refreshed CacheStopList.
            Assert.Equal("StopListProductsRemainingAmountsChanged <list/>", mediator.MailContent);
            mediator.SendMailContentAction();
            Assert.True(mediator.OutputStopListCacheCommandCondition());
        }

        [Fact]
        public void Notifications_wait_in_order_until_the_one_sent_is_acknowledged()
        {
            var mediator = StartedMediator();
            mediator.MailContent = "OrderChanged ";
            mediator.InputNotificationAction();
            // Once one notification has been sent, later ones wait until
            // InputMailContentProcessedAction acknowledges it, and are then sent in arrival order:
            // the first queued one comes next.
            mediator.SendMailContentAction();
            foreach (var next in new[] { "OrdersCountChanged 1", "OrdersCountChanged 2" })
            {
                mediator.MailContent = next;
                mediator.InputNotificationAction();
            }
            Assert.False(mediator.SendMailContentCondition());

            mediator.InputMailContentProcessedAction();
            Assert.True(mediator.SendMailContentCondition());
            Assert.Equal("OrdersCountChanged 1", mediator.MailContent);
        }
    }
}
