/*
 * Shows screens on a display through a callback passed to the constructor, and builds a
 * loading-progress modal when an error message or serialized load state is present. InputAction
 * deserializes the incoming screen XML into a main window and a modal, and skips it when the text
 * equals the last one shown. ViewUpdateAction either shows the progress modal over a placeholder
 * window or replays the last screen. Both paths fill load-state modals with progress steps built
 * by MakeSteps. The last screen and its raw text are kept as shared state, and ViewUpdateAction
 * clears the saved text so that the next identical screen is shown again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ComponentsLightning.Data;
using ComponentsLightning.Helpers;
using NLog;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Configuration;
using Brarovo.Front.Api.TordeNo.Common.Dto;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Common.Perfromance;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ComponentsLightning
{
    public class ViewActionComponent : Component
    {
        private enum States
        {
            WaitForAction
        }

        /// <summary>
        /// Receives every main window, modal and action Guid that is displayed; both InputAction
        /// and ViewUpdateAction end by calling it.
        /// </summary>
        private readonly Action<Window, ModalWindow, Guid> viewAction;
        /// <summary>
        /// The last screen that was deserialized and passed on; ViewUpdateAction replays it, and
        /// InputAction only injects load steps once it is non-null.
        /// </summary>
        private TwoWindows oldTwoWindows;
        private static readonly NLog.Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Null until Init runs; CreateProgressWindow reads the progress button layout from it and
        /// falls back to no buttons while it is null.
        /// </summary>
        private XElement loadedScreens;
        private readonly IScreensProvider screensProvider;
        private readonly PerformanceActionLoggerWrapper perfActLog;

        private States ComponentState { get; set; }

        /// <summary>
        /// Raw screen XML set from outside before InputAction runs; it is compared as a plain
        /// string with oldScreenContent.
        /// </summary>
        public string ScreenContent { private get; set; } = string.Empty;

        private string oldScreenContent = string.Empty;

        public string ErrorMsg { get; set; } = string.Empty;

        public string LoadStateSerialized { get; set; } = string.Empty;


        /// <summary>
        /// Feeds the steps of load-state modals, while LoadStateSerialized feeds the progress
        /// window, so the two may hold different data.
        /// </summary>
        public string LoadStateSerializedLastNotEmpty { get; set; } = string.Empty;

        /// <summary>
        /// Placeholder main window shown under the progress modal, because viewAction always takes
        /// a window together with the modal.
        /// </summary>
        private readonly NormalWindow dummyNormalWindow = new NormalWindow
        {
            Above = new AboveBlock(),
            Block = new Block9X10(),
            Under = new UnderReceipt()
        };

        /// <summary>
        /// Only screensProvider is null-checked; a null action or perfActLog fails later, when a
        /// screen is handled.
        /// </summary>
        public ViewActionComponent(Action<Window, ModalWindow, Guid> action, IScreensProvider screensProvider, PerformanceActionLoggerWrapper perfActLog)
        {
            this.screensProvider = screensProvider ?? throw new ArgumentNullException(nameof(screensProvider));
            this.perfActLog = perfActLog;
            viewAction = action;
            var toView = new InputScreenMessage(this);
            messages.Add(toView);
            var vcMesssage = new InputViewUpdateMessage(this);
            messages.Add(vcMesssage);
        }

        /// <summary>
        /// Loads screens and clears all error and load-state text, so the first ViewUpdateAction
        /// after Init replays the last screen, if any, rather than showing progress.
        /// </summary>
        public override void Init()
        {
            loadedScreens = screensProvider.GetScreens();
            ErrorMsg = string.Empty;
            LoadStateSerialized = string.Empty;
            LoadStateSerializedLastNotEmpty = string.Empty;
            ComponentState = States.WaitForAction;
        }

        public bool InputCondition()
        {
            return ComponentState == States.WaitForAction;
        }

        public void InputAction()
        {
            try
            {
                // Identical text is skipped without deserializing; after ViewUpdateAction clears
                // oldScreenContent, the same text is processed again.
                if (oldScreenContent != ScreenContent)
                {
                    var twoWindows = XmlSerializerHelper.Deserialize<TwoWindows>(ScreenContent);
                    LogScreenContentEntry(twoWindows, ScreenContent);

                    perfActLog.LogActionGuid(twoWindows.ActionGuid, nameof(ViewActionComponent) + ".InputAction", nameof(InputAction));
                    // A load-state modal gets steps only when an earlier screen exists; the steps
                    // are set on the new modal object, so viewAction receives them.
                    if (twoWindows.Modal is LoadStateUiModalWindow LoadModal && oldTwoWindows != null)
                        InjectSavedSteps(oldTwoWindows, LoadModal);
                    viewAction(twoWindows.Window, twoWindows.Modal, twoWindows.ActionGuid);
                    // Both fields are updated only after viewAction returns, so if deserializing
                    // or displaying throws, the old values remain and the same text is tried again
                    // next time.
                    oldScreenContent = ScreenContent;
                    oldTwoWindows = twoWindows;
                }
                else
                {
                    Log.Trace("Received screen does not contain any changes.");
                }
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed, so a bad screen leaves the previously shown one
                // in place.
                Log.Error(e);
            }
        }

        /// <summary>
        /// Logs only when trace is on and the text is non-blank; base64 images in drive-thru checks
        /// or in the under block are trimmed first, and that trimming is timed at debug level.
        /// </summary>
        private static void LogScreenContentEntry(TwoWindows twoWindows, string screenContent)
        {
            if (!Log.IsTraceEnabled || string.IsNullOrWhiteSpace(screenContent))
                return;
            string resultScreenContent;
            var hasDriveThruImage = twoWindows.Window is DriveWindow driveWindow
                                    && driveWindow.DriveThru?.Checks?.Any(a => !string.IsNullOrWhiteSpace(a.ImageBase64)) == true;
            var hasUnderImage = twoWindows.Window is NormalWindow normalWindow
                                && !string.IsNullOrWhiteSpace((normalWindow.Under as UnderImageBase64)?.ImageBase64);

            if (hasDriveThruImage || hasUnderImage)
            {
                using (Log.DebugScopeDuration($"{nameof(LogScreenContentEntry)}"))
                {
                    resultScreenContent = ScreenContentHelper.TrimCarPhotos(screenContent);
                }
            }
            else
            {
                resultScreenContent = screenContent;
            }

            Log.Trace("Received new screen: {@ScreenContent}", resultScreenContent);
        }
        private void InjectSavedSteps(TwoWindows twoWin ,LoadStateUiModalWindow loadModal)
        {
            // Uses the last non-empty load state rather than the current one, so the modal keeps
            // its steps after LoadStateSerialized has been cleared.
            loadModal.Steps = MakeSteps(LoadStateSerializedLastNotEmpty, ErrorMsg);
            twoWin.Modal = loadModal;
        }

        /// <summary>
        /// Builds a 4 by 3 button grid from the progress element of the loaded screens, with the
        /// error message as the body text and steps built from the current load state.
        /// </summary>
        private ModalWindow CreateProgressWindow()
        {
            var window = new ProgressWindow();
            window.Rows = 4;
            window.Columns = 3;
            // Missing screens or a missing progress element give an empty button list
            // rather than a null.
            var screen = loadedScreens?
                .Element(ScreenSystemId.progress.ToString())?
                .Elements("btn")
                .ToArray() ?? Array.Empty<XElement>();
            var buttons = GridHelper.CreateButtonsCollectionNames(screen);
            window.Buttons.AddRange(buttons);

            window.Message = string.Empty;
            window.Text = ErrorMsg;

            window.Steps = MakeSteps(LoadStateSerialized, ErrorMsg);

            return window;
        }
        /// <summary>
        /// An error message takes precedence over load data: one containing the marker phrase
        /// becomes line steps, and any other error gives an empty list. Without an error, the XML
        /// stage list is deserialized. Any exception is logged and an empty list is returned.
        /// </summary>
        private List<LoadProgressStep> MakeSteps(string cashTerminalInitializationStageData, string errorMessage)
        {
             var steps = new List<LoadProgressStep>();
             try{
                if (!string.IsNullOrWhiteSpace(errorMessage))
                {
                    if (errorMessage.Contains("не отвечает"))
                    {
                        steps = MakeStepsNotResponding(errorMessage);
                    }

                }
                else
                    if (!string.IsNullOrWhiteSpace(cashTerminalInitializationStageData))
                    {
                        var cashTerminalInitializationStageDtos = XmlSerializerHelper.Deserialize<List<CashTerminalInitializationStageDto>>(cashTerminalInitializationStageData);
                        if (cashTerminalInitializationStageDtos.Count == 0)
                        {
                            Log.Warn("CashTerminalInitializationStageDto is null or white space");
                        }
                        else
                        {
                            steps = MakeStepsFromDto(cashTerminalInitializationStageDtos);
                        }
                    }
                    else
                    {
                        Log.Warn("cashTerminalInitializationStageData is null or white space");
                    }
             } catch(Exception e) { Log.Error(e); }
             return steps;
        }

        /// <summary>
        /// Splits on Environment.NewLine only, so a message using other line endings stays a single
        /// step.
        /// </summary>
        private List<LoadProgressStep> MakeStepsNotResponding(string errorMessage)
        {
            var steps = new List<LoadProgressStep>();
            // Each non-empty line of the message becomes one step marked Completed, e.g. two lines give
            // two steps.
            var stringAr = errorMessage.Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
            foreach (string s in stringAr)
                steps.Add(new LoadProgressStep() {
                    StepName = s,
                    StatusText = string.Empty,
                    StatusType = Brarovo.Front.Api.TordeNo.Common.Enums.InitializationStageStatus.Completed
                });
            return steps;
        }

        /// <summary>
        /// One step per stage in list order, each carrying the stage status both as an enum and as
        /// presentation text; an empty list gives no steps.
        /// </summary>
        private List<LoadProgressStep> MakeStepsFromDto(List<CashTerminalInitializationStageDto> cashTerminalInitializationStageDtos)
        {
            var steps = new List<LoadProgressStep>();
            if (cashTerminalInitializationStageDtos.Any())
            {
                foreach (var stage in cashTerminalInitializationStageDtos)
                {
                    steps.Add(new LoadProgressStep {
                        StepName = stage.StageName,
                        StatusText = stage.Status.ToPresentationString(),
                        StatusType = stage.Status,
                        Message = stage.ResultMessage
                    });
                }
            }
            return steps;
        }

        public bool ViewUpdateCondition()
        {
            return true;
        }

        /// <summary>
        /// Runs unconditionally because its condition is always true. With an error or load state
        /// present, it shows the progress modal over the placeholder window with a fresh Guid;
        /// otherwise it replays the last screen with refreshed load steps, and it shows nothing
        /// before the first screen.
        /// </summary>
        public void ViewUpdateAction()
        {
            // Clearing the saved text makes the next InputAction redisplay a screen even if its
            // XML is unchanged, so it overwrites the progress view.
            oldScreenContent = string.Empty;
            // For example, ErrorMsg empty and LoadStateSerialized non-empty still selects the
            // progress branch.
            if (!string.IsNullOrEmpty(ErrorMsg) || !string.IsNullOrEmpty(LoadStateSerialized))
            {
                viewAction(dummyNormalWindow, CreateProgressWindow(), Guid.NewGuid());
                return;
            }

            if (oldTwoWindows != null)
            {
                if (oldTwoWindows.Modal is LoadStateUiModalWindow LoadModal)
                    InjectSavedSteps(oldTwoWindows, LoadModal);
                viewAction(oldTwoWindows.Window, oldTwoWindows.Modal, oldTwoWindows.ActionGuid);
            }
        }
    }
}
