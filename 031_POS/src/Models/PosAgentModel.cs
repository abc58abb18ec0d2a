/*
 * Turns the agent's window and modal descriptions into UI-facing WindowInfo objects, and turns UI
 * input back into agent Input objects. At construction the button XML is checked for color names
 * and bitmap files, then indexed by name into a dictionary that every later CreateControl call
 * reads. The agent pushes screens through DataResiver, which builds one WindowInfo, adds any chain
 * of modals through the recursive CreateModalInfo, and raises Event under a lock. SendAction goes
 * the other way: it maps an InputType to the matching Input subclass and hands it to the agent by
 * waiting on emptyView, setting UserActionsComponent.Input, then releasing fullView. LetsGo must
 * run after construction so that the agent is started and a first GraphicInitialized input is
 * queued.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using POS.Models;
using POS.Models.ControlInfos;
using POS.Models.Data;
using POS.Models.Extensions;
using POS.Models.Interfaces;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Threading;
using ComponentsLightning;
using ComponentsLightning.Helpers;
using ComponentsLightning.PerformanceMeasurement;
using FrontLightning.Common.Communication.Interfaces;
using FrontLightning.Common.Enums;
using FrontLightning.Common.Logging;
using Brarovo.Front.Api.TordeNo.Common.Configuration;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Dto.OrderHistory;
using Brarovo.Front.Api.TordeNo.Common.Perfromance;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using POS.ViewModels.Cash.SystemInfo;
using Window = Brarovo.Front.Api.TordeNo.Common.Windows.Window;
using CashierInfo = Brarovo.Front.Api.TordeNo.Common.Windows.CashierInfo;

namespace POS.Models
{
    /// <summary>
    /// Holds no per-screen state between calls; each DataResiver call builds a fresh WindowInfo,
    /// and only the button dictionary, folder configuration and factory are reused.
    /// </summary>
    public class PosAgentModel : IAgentModel
    {
        private readonly ILog log;
        private readonly PerformanceActionLoggerWrapper perfActLog;
        /// <summary>
        /// Button definitions keyed by the XML "name" attribute; built once in the constructor and
        /// passed to every CreateControl call so controls can look up their button data by name.
        /// </summary>
        private readonly IDictionary<string, ButtonData> dicButtons;

        /// <summary>
        /// Only written, by LetsGo, with the argument the agent is started with; no shown code
        /// reads it.
        /// </summary>
        public string Id { private get; set; }

        public string Title { get; set; }
        public bool IsVersionVisible { get; set; }

        public IAgent Agent { get; private set; }
        public IFolderConfig FolderConfig { get; set; }
        public IControlInfoFactory ControlInfoFactory { get; set; }

        /// <summary>
        /// Raised with the WindowInfo built for each agent update; the constructor gives it a no-op
        /// handler so invoking it never fails for lack of subscribers.
        /// </summary>
        public event IAgentModel.AgentModelEventHandler Event;

        /// <summary>
        /// Shared by both Event invocations in DataResiver so handlers never run for two updates at
        /// once, even if the agent calls DataResiver from more than one thread.
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// Wires dependencies, subscribes to the agent, then loads and checks the button XML before
        /// building the dictionary; the window title comes from the system info service and the
        /// measurement settings are applied last.
        /// </summary>
        public PosAgentModel(IAgent agent, IFolderConfig folderConfig, IControlInfoFactory controlInfoFactory,
            ISystemInfoService systemInfoService, ILog log, ISettings settings, PerformanceActionLoggerWrapper perfActLog)
        {
            ControlInfoFactory = controlInfoFactory;
            FolderConfig = folderConfig;
            Agent = agent;
            // Replaces any earlier handler list with an empty lambda so Event(...) can be called
            // directly without a null check.
            Event = _ => { };
            // From here on every agent update reaches DataResiver; Stop removes this subscription.
            Agent.Event += DataResiver;
            this.log = log;
            this.perfActLog = perfActLog;

            // Both checks below take the same sequence, and TryGetImageButtons edits the elements
            // in place; TryGetButtons only sees those edits if enumerating xmlButtons again yields
            // the same XElement objects.
            IEnumerable<XElement> xmlButtons = XmlHelper.ProvideButtons();
            // Only logs bad color names and changes nothing, so it may run before or after the
            // bitmap check.
            TryGetColorButtons(ref xmlButtons);
            TryGetImageButtons(ref xmlButtons);
            dicButtons = TryGetButtons(xmlButtons);
            Title = systemInfoService.GetWindowTitleWithInfo();
            // PerformanceMeasurement.Current is shared, so these settings apply to every later
            // measurement call in this class.
            PerformanceMeasurement.Current.SetSettings(settings);
        }

        /// <summary>
        /// Logs an error for each Simple, Block or Header element whose Backgrd or Textcolor value
        /// does not match a KnownColor name, ignoring case. For example "Red" becomes "red" and
        /// matches KnownColor.Red, while "#FF0000" matches nothing and is logged. A missing child
        /// element gives a null value, which never matches, so it is logged too. The XML is not
        /// modified.
        /// </summary>
        private void TryGetColorButtons(ref IEnumerable<XElement> buttons)
        {
            // All KnownColor names are listed once up front, then compared in lower case against
            // each button value.
            List<KnownColor> knownColors = Enum.GetValues(typeof(KnownColor)).Cast<KnownColor>().ToList();

            List<string> buttonTypes = new List<string>
            {
                ButtonStyle.Simple.ToString(),
                ButtonStyle.Block.ToString(),
                ButtonStyle.Header.ToString()
            };

            foreach (string buttonType in buttonTypes)
            {
                // Each element yields a tuple of the parent's "name" attribute (null if there is
                // no parent or attribute) and the lower-cased Backgrd and Textcolor text.
                var elements = buttons.Descendants(buttonType)
                    .Select(normal => new { normal, group = normal.Parent?.Attribute("name")?.Value })
                    .Select(c => new { c.normal, c.group, background = c.normal.Element("Backgrd")?.Value.ToLower() })
                    .Select(c => new
                    {
                        c.normal,
                        c.group,
                        c.background,
                        textcolor = c.normal.Element("Textcolor")?.Value.ToLower()
                    })
                    .Select(c => (c.group, c.background, c.textcolor));

                // The message prefix includes the group and element name so a log line points to
                // the button in the XML.
                foreach ((string? group, string? background, string? textcolor) in elements)
                {
                    string message = $"Ошибка наименования цвета кнопки \"{group}\" элемент \"{buttonType}\" свойство ";
                    // Zero matches means the value is not a known color name; background and text
                    // color are checked on their own, so one element can log two errors.
                    if (knownColors.Where(x => x.ToString().ToLower() == background).Count() == 0)
                    {
                        log?.Error(message + "Backgrd - " + background);
                    }

                    if (knownColors.Where(x => x.ToString().ToLower() == textcolor).Count() == 0)
                    {
                        log?.Error(message + "Textcolor - " + textcolor);
                    }
                }
            }
        }

        /// <summary>
        /// Clears each Bitmap value whose file is in neither the system nor the product asset
        /// folder, so controls built later do not refer to a missing image. Blank or whitespace
        /// values are left as they are and count as "no image".
        /// </summary>
        private void TryGetImageButtons(ref IEnumerable<XElement> buttons)
        {
            foreach (XElement buttonElement in buttons)
            {
                // The query is lazy: Count() and the foreach each run it again, so the file checks
                // are repeated, and an element blanked during the loop is not seen again because
                // the loop has already passed it.
                IEnumerable<XElement> bitmaps =
                    buttonElement.Descendants("Bitmap")
                        .Where(c => !string.IsNullOrWhiteSpace(c.Value))
                        .Where(c => !File.Exists(Path.Combine(FolderConfig.PathToSystemAssets, c.Value))
                                    && !File.Exists(Path.Combine(FolderConfig.PathToProductAssets, c.Value)));
                if (bitmaps.Count() > 0)
                {
                    foreach (XElement badBitmap in bitmaps)
                    {
                        // Setting the value to empty turns the entry into "no bitmap" instead of
                        // removing the element.
                        badBitmap.Value = string.Empty;
                        // XAttribute.ToString yields the name="value" form, so the log line
                        // carries the attribute name and its value, or nothing when the attribute
                        // is missing.
                        log?.Warn("The bitmap is not found for " + buttonElement.Attribute("name")?.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Builds the name-to-ButtonData map. The first button with a given non-blank name wins;
        /// later duplicates and nameless buttons are skipped with a warning. After the loop the
        /// "Unknown" entry, if present, is published as the fallback button on
        /// ControlInfoExtension.
        /// </summary>
        private IDictionary<string, ButtonData> TryGetButtons(IEnumerable<XElement> xmlButtons)
        {
            IDictionary<string, ButtonData> buttonDatas = new Dictionary<string, ButtonData>();

            foreach (XElement xmlButton in xmlButtons)
            {
                string? name = xmlButton.Attribute("name")?.Value;
                // Blank or whitespace names are rejected as well as null, so a button with name="
                // " counts as missing a name.
                if (!string.IsNullOrWhiteSpace(name) && !buttonDatas.ContainsKey(name))
                {
                    ButtonData buttonData = new ButtonData(xmlButton);
                    buttonDatas.Add(name, buttonData);
                }
                else
                {
                    // The "origin" attribute picks the file named in the warning: "system" gives
                    // the system buttons file, anything else, including a missing attribute, gives
                    // the product buttons file.
                    string fileName = xmlButton?.Attribute("origin")?.Value == "system"
                        ? FolderConfig.SystemButtonsFileName
                        : FolderConfig.ProductButtonsFileName;
                    if (string.IsNullOrWhiteSpace(name))
                    {
                        log?.Warn("Param Name is not found in " + fileName + ". (TryGetDictionaryButtons)");
                    }
                    else
                    {
                        log?.Warn($"Button Name {name} is dublicate in {fileName}. (TryGetDictionaryButtons)");
                    }
                }
            }

            // If there is no "Unknown" button, TryGetValue leaves unknownButtonData null, so
            // UnknownBtn is set to null rather than kept from an earlier value.
            buttonDatas.TryGetValue("Unknown", out ButtonData unknownButtonData);
            ControlInfoExtension.UnknownBtn = unknownButtonData;

            return buttonDatas;
        }

        /// <summary>
        /// Called by the agent for each screen update. A waiting window gets a minimal WindowInfo
        /// carrying only the wait flag and topmost flag; any other window gets a full WindowInfo
        /// whose content depends on whether it is a NormalWindow or a DriveWindow, plus any modal
        /// chain. In both cases the result is sent through Event under _lock, and AgentModelUpdated
        /// is recorded at the end.
        /// </summary>
        public void DataResiver(Window window, ModalWindow modal, Guid actionGuid)
        {
            // Rendering and performance bookkeeping come first, so FinishMainMeasurement is
            // stamped when the update arrives, before any model is built.
            RenderingMeasureExtension.DataRecieverNewData(log);

            PerformanceMeasurement.Current.FinishMainMeasurement(DateTime.Now);

            // Logs the same action Guid that SendAction attached to the input, so an input and the
            // update it caused can be matched in the performance log.
            perfActLog.LogActionGuid(actionGuid, "AgentModel.DataResiver", "DataResiver");

            // The waiting path skips asset paths, controls and modals; subscribers get only
            // IsWaiting and IsPosTopmost.
            if (window.IsWaiting)
            {
                WindowInfo windowWaitInfo = new WindowInfo
                {
                    IsWaiting = true,
                    IsPosTopmost = window.IsPosTopmost
                };

                lock (_lock)
                {
                    Event(windowWaitInfo);
                }
            }
            else
            {
                // This Guid only tags the start, before-event and after-event log lines of one
                // update; it is separate from actionGuid.
                Guid guid = Guid.NewGuid();
                log?.Info($"DataResiver start {guid}");
                IWindowInfo windowInfo = new WindowInfo();

                // These fields are set for every non-waiting window type, including types that
                // match neither branch below, which then carry only these values and any modal.
                windowInfo.PathToSystemAssets = FolderConfig.PathToSystemAssets;
                windowInfo.PathToProductAssets = FolderConfig.PathToProductAssets;
                windowInfo.PathToTemplateAssets = FolderConfig.PathToTemplateAssets;
                windowInfo.IsFullScreen = window.IsFullScreen;
                windowInfo.IsVisibleVersion = window.IsVisibleVersion;
                windowInfo.IsPosTopmost = window.IsPosTopmost;
                // The NormalWindow branch fills the main block, the optional top and bottom areas,
                // the receipt, the payment or report data, the cashier panel and the order
                // history.
                if (window is NormalWindow normalWindow2)
                {
                    log?.Info("DataResiver: window Type: NormalWindow");
                    // InitialDataInfo is created whenever InitialDataFrame exists, but StopList is
                    // filled only when a stop-list receipt is present.
                    if (window.InitialDataFrame != null)
                    {
                        windowInfo.InitialDataInfo = new InitialDataInfo();
                        if (window.InitialDataFrame.StopListReceipt != null)
                        {
                            windowInfo.InitialDataInfo.StopList =
                                window.InitialDataFrame.StopListReceipt.FillCheck();
                        }
                    }

                    windowInfo.IsReceiptLeft = normalWindow2.IsReceiptLeft;
                    // Extra button text is keyed by the button's FullName and taken from the
                    // parallel Prices sequence, first for the main block and then for a Buttons10
                    // top area when one is present.
                    Dictionary<string, string> infoGroups = new Dictionary<string, string>();
                    infoGroups.FillDictionary(
                        normalWindow2.Block.Buttons.Select(c => c.FullName).ToArray(),
                        normalWindow2.Block.Prices.ToArray());

                    // Only a Buttons10 top area has Prices; other Above types add nothing here.
                    if (normalWindow2.Above is Buttons10 topEntityWithButtons)
                    {
                        infoGroups.FillDictionary(
                            normalWindow2.Above.Buttons.Select(c => c.FullName).ToArray(),
                            topEntityWithButtons.Prices.ToArray());
                    }

                    windowInfo.InfosForControls.AddtitionalTextForButton = infoGroups;
                    windowInfo.InfosForControls.InfoText = normalWindow2.Message;
                    // Controls are built from the shared button dictionary; the top buttons are
                    // null unless Above is Buttons10, and the bottom buttons are null when Under
                    // is null.
                    windowInfo.MainControls = normalWindow2.Block.CreateControl(dicButtons, ControlInfoFactory, FolderConfig);
                    windowInfo.AdditionalTopButtons =
                        (normalWindow2.Above as Buttons10)?.CreateControl(dicButtons, ControlInfoFactory, FolderConfig);
                    windowInfo.AdditionalButtons = normalWindow2.Under?.CreateControl(dicButtons, ControlInfoFactory, FolderConfig);
                    windowInfo.Check = normalWindow2.Receipt?.FillCheck();
                    windowInfo.Payment = new PaymentInfo();
                    windowInfo.Report = new ReportInfo();
                    // The image is taken only when the Under area is an UnderImageBase64;
                    // otherwise an empty string is stored, never null.
                    windowInfo.ImageBase64 = (normalWindow2.Under as UnderImageBase64)?.ImageBase64 ?? string.Empty;
                    // Payment and Report were created empty just above, so only the block type
                    // that matches gets its values copied and the others keep the defaults.
                    switch (normalWindow2.Block)
                    {
                        case PaymentBlock paymentBlock:
                            windowInfo.Payment.ForPayment = paymentBlock.TotalValue;
                            windowInfo.Payment.Received = paymentBlock.CurrentValue;
                            windowInfo.Payment.Change = paymentBlock.ChangeValue;
                            break;
                        case ReportBlock reportBlock:
                            windowInfo.Report.ReportDate = reportBlock.ReportDate;
                            windowInfo.Report.IsActive = reportBlock.IsActive;
                            break;
                    }

                    // The cashier panel is built only when the top area is a CashierInfo;
                    // StatusImage becomes a full path under the system asset folder, or empty when
                    // no image name is given.
                    if (normalWindow2.Above is CashierInfo cashierInfo)
                    {
                        windowInfo.Cashier = new global::POS.Models.ControlInfos.CashierInfo();
                        windowInfo.Cashier.StatusImage = !string.IsNullOrEmpty(cashierInfo.StatusImage)
                            ? Path.Combine(FolderConfig.PathToSystemAssets, cashierInfo.StatusImage)
                            : string.Empty;
                        windowInfo.Cashier.OperationTimer = cashierInfo.OperationTimer;
                        windowInfo.Cashier.Employee = cashierInfo.Employee;
                        windowInfo.Cashier.SizePortion = cashierInfo.SizePortion;
                        windowInfo.Cashier.CashNumber = cashierInfo.CashNumber;
                        windowInfo.Cashier.CashType = cashierInfo.CashType;
                        windowInfo.Cashier.OrderCount = cashierInfo.OrderCount;
                        windowInfo.Cashier.Status = cashierInfo.Status;
                        windowInfo.Cashier.Count = cashierInfo.Count;
                        windowInfo.Cashier.Message = cashierInfo.Message;
                        windowInfo.Cashier.OrderCreationTime = cashierInfo.OrderCreationTime;
                        windowInfo.Cashier.PaymentBeginningTime = cashierInfo.PaymentBeginningTime;
                    }

                    // The window name is the fixed string "cash" for both NormalWindow and
                    // DriveWindow.
                    windowInfo.ActionType = InputType.GraphicInitialized;
                    windowInfo.Title = window.Title;
                    windowInfo.Window = "cash";

                    // History controls are built only when the Under area has history orders;
                    // Orders stays null when OrderItems is null.
                    if (normalWindow2.Under?.HistoryOrders != null)
                    {
                        windowInfo.HistoryOrders = new HistoryOrdersInfo
                        {
                            SelectedOrder = normalWindow2.Under.HistoryOrders.SelectedOrder,
                            InfoLeft = normalWindow2.Under.HistoryOrders.InfoLeft,
                            InfoCenter = normalWindow2.Under.HistoryOrders.InfoCenter,
                            InfoRight = normalWindow2.Under.HistoryOrders.InfoRight,
                            Orders = normalWindow2.Under.HistoryOrders.OrderItems?.Select(
                                (PastOrderDto info) =>
                                    new PastOrderInfo(info)).ToArray(),
                            IsHiddenZeroPrice = normalWindow2.Under.HistoryOrders.IsHiddenZeroPrice,
                            IsHidden = normalWindow2.Under.HistoryOrders.IsHiddenInUnderCheckArea
                        };

                        // CreateControl is called after the properties are set so it builds from
                        // the filled object.
                        windowInfo.HistoryOrders.CreateControl(dicButtons, FolderConfig);
                    }

                    // These values can still be overwritten by a modal below, because
                    // CreateModalInfo writes InputText and Message on the same windowInfo.
                    windowInfo.InputText = normalWindow2.InputText;
                    windowInfo.Message = normalWindow2.Message;

                    log?.Info("DataResiver: NormalWindow Title: " + windowInfo.Title);
                    log?.Info("DataResiver: NormalWindow InputText: " + windowInfo.InputText);
                    log?.Info("DataResiver: NormalWindow Message: " + windowInfo.Message);
                }
                else if (window is DriveWindow driveWindow)
                {
                    // The DriveWindow branch fills only the receipt side, the cashier panel and,
                    // when present, the drive-thru list; it sets no title and no main block
                    // controls of its own outside drive-thru mode.
                    log?.Info("DataResiver: window Type: DriveWindow");

                    windowInfo.IsReceiptLeft = driveWindow.IsReceiptLeft;

                    // Same copy as the NormalWindow cashier panel, including the rule that
                    // StatusImage is a system-asset path or empty.
                    if (driveWindow.Above is CashierInfo cashierInfo2)
                    {
                        windowInfo.Cashier = new global::POS.Models.ControlInfos.CashierInfo();
                        windowInfo.Cashier.StatusImage = !string.IsNullOrEmpty(cashierInfo2.StatusImage)
                            ? Path.Combine(FolderConfig.PathToSystemAssets, cashierInfo2.StatusImage)
                            : string.Empty;
                        windowInfo.Cashier.OperationTimer = cashierInfo2.OperationTimer;
                        windowInfo.Cashier.Employee = cashierInfo2.Employee;
                        windowInfo.Cashier.SizePortion = cashierInfo2.SizePortion;
                        windowInfo.Cashier.CashNumber = cashierInfo2.CashNumber;
                        windowInfo.Cashier.CashType = cashierInfo2.CashType;
                        windowInfo.Cashier.OrderCount = cashierInfo2.OrderCount;
                        windowInfo.Cashier.Status = cashierInfo2.Status;
                        windowInfo.Cashier.Count = cashierInfo2.Count;
                        windowInfo.Cashier.Message = cashierInfo2.Message;
                        windowInfo.Cashier.OrderCreationTime = cashierInfo2.OrderCreationTime;
                        windowInfo.Cashier.PaymentBeginningTime = cashierInfo2.PaymentBeginningTime;
                    }

                    // In drive-thru mode the check is hidden, the main and extra button areas are
                    // emptied, and the drive-thru order list takes their place.
                    if (driveWindow.DriveThru != null)
                    {
                        // A check object is created only if none exists yet, so that IsVisible can
                        // be set on it.
                        if (windowInfo.Check == null)
                        {
                            windowInfo.Check = new CheckInfo();
                        }

                        windowInfo.Check.IsVisible = false;
                        // An empty array rather than null, while the top and bottom button areas
                        // are set to null.
                        windowInfo.MainControls = new IControlInfo[0];
                        windowInfo.AdditionalTopButtons = null;
                        windowInfo.AdditionalButtons = null;
                        windowInfo.DriveThruInfo = new DriveThruInfo();
                        windowInfo.DriveThruInfo.SelectedIndex = driveWindow.DriveThru.SelectedIndex;
                        windowInfo.DriveThruInfo.IsVisible = true;
                        windowInfo.DriveThruInfo.CreateControl(dicButtons, FolderConfig);
                        List<ICheckForOrderInfo> infos = new List<ICheckForOrderInfo>();
                        if (driveWindow.DriveThru.Checks != null)
                        {
                            // The index counts checks in order so that exactly the check at
                            // SelectedIndex is marked; for example with three checks and
                            // SelectedIndex 1, only the second has IsSelect true, and an index out
                            // of range marks none.
                            int index = 0;
                            foreach (CheckForDriveThru check in driveWindow.DriveThru.Checks)
                            {
                                CheckForOrderInfo checkInfo = new CheckForOrderInfo
                                {
                                    Number = check.Number,
                                    Title = check.Title,
                                    IsShowCarPhoto = driveWindow.DriveThru.IsShowCarPhoto,
                                    CarPhoto = check.ImageBase64,
                                    Positions = check.Items.ToArray().FillCheckPositions().SetColorForPositions("White"),
                                    IsSelect = index == driveWindow.DriveThru.SelectedIndex,
                                };
                                infos.Add(checkInfo);
                                index++;
                            }
                        }

                        // When Checks is null the list stays empty, so an empty array is stored
                        // rather than null.
                        windowInfo.DriveThruInfo.Checks = infos.ToArray();
                    }

                    windowInfo.ActionType = InputType.GraphicInitialized;
                    windowInfo.Window = "cash";
                }

                // Progress is created before the modal chain is built because the progress-type
                // modal cases write straight into windowInfo.Progress.
                if (modal != null)
                {
                    windowInfo.Progress = new ProgressInfo();
                    windowInfo.IsUpdateZoneCMainButtons = modal.IsUpdateZoneCMainButtons;
                    // The modal builder also writes Message, InputText, HistoryOrders and other
                    // fields on windowInfo, so it must run after the window branch to take
                    // precedence over it.
                    windowInfo.Modal = CreateModalInfo(modal, windowInfo);
                }

                log?.Info($"DataResiver before Event {guid}");
                // Subscribers run inside the lock, so a slow handler holds up the next update
                // until it returns.
                lock (_lock)
                {
                    Event(windowInfo);
                }

                log?.Info($"DataResiver after Event {guid}");
            }

            // Recorded on both the waiting and the full path, after the event has been raised.
            PerformanceMeasurement.Current.AgentModelUpdated();
        }

        /// <summary>
        /// Maps one modal to a ModalInfo and then calls itself on modal.Modal, so a chain of nested
        /// modals becomes a chain of ModalInfo objects that ends when a Modal is null. Each case
        /// sets the controls, the ActionType that SendAction later maps back to an Input, and fixed
        /// Width and Height values, and may write shared fields on windowInfo. Because inner modals
        /// are handled after outer ones, an inner modal's Message or InputText overwrites the outer
        /// one's.
        /// </summary>
        [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
        private ModalInfo? CreateModalInfo(ModalWindow modal, IWindowInfo windowInfo)
        {
            ModalInfo? modalInfo = null;
            // The null check is what ends the recursion: a null modal returns null, which is then
            // stored as the inner Modal of the caller.
            if (modal != null)
            {
                // Case order matters for pattern matching: a modal type is caught by the first
                // case it fits, and the default case builds plain controls with PopWindowInput.
                switch (modal)
                {
                    case PinWindow pinWindow:
                        log?.Info("ModalInfo: modal Type: PinWindow");
                        modalInfo = new ModalInfo();
                        modalInfo.MainControls = pinWindow.CreateControl(dicButtons, ControlInfoFactory, FolderConfig);
                        modalInfo.ActionType = InputType.PinWindow;
                        windowInfo.InputText = pinWindow.InputText;
                        log?.Info("ModalInfo: InputText: " + windowInfo.InputText);
                        windowInfo.Message = pinWindow.Message;
                        // The PIN modal uses 0.52 by 0.832.
                        modalInfo.Width = 0.52;
                        modalInfo.Height = 0.832;
                        break;
                    case EmployeeTabNumberWindow employeeTabNumberWindow:
                        log?.Info("ModalInfo: modal Type: EmployeeTabNumberWindow");
                        modalInfo = new ModalInfo();
                        modalInfo.MainControls =
                            employeeTabNumberWindow.CreateControl(dicButtons, ControlInfoFactory, FolderConfig);
                        modalInfo.ActionType = InputType.EmployeeTabNumberInput;
                        windowInfo.InputText = employeeTabNumberWindow.InputText;
                        log?.Info("ModalInfo: InputText: " + windowInfo.InputText);
                        windowInfo.Message = employeeTabNumberWindow.TitleText;
                        windowInfo.InfosForControls.InfoText = employeeTabNumberWindow.TitleText;
                        modalInfo.Width = 1.2;
                        modalInfo.Height = 0.8;

                        // The employee details are copied into a new EmployeeFoodInfo; Lines is
                        // copied with ToList.
                        windowInfo.EmployeeFoodInfo = new EmployeeFoodInfo(employeeTabNumberWindow.InputText,
                            employeeTabNumberWindow.Pbo, employeeTabNumberWindow.SurName, employeeTabNumberWindow.Name,
                            employeeTabNumberWindow.Description, employeeTabNumberWindow.Lines.ToList());

                        // History is replaced only when this modal carries its own history orders;
                        // otherwise any history from the main window is kept.
                        if (employeeTabNumberWindow.HistoryOrders != null)
                        {
                            windowInfo.HistoryOrders = new HistoryOrdersInfo
                            {
                                SelectedOrder = employeeTabNumberWindow.HistoryOrders.SelectedOrder,
                                InfoLeft = employeeTabNumberWindow.HistoryOrders.InfoLeft,
                                InfoCenter = employeeTabNumberWindow.HistoryOrders.InfoCenter,
                                InfoRight = employeeTabNumberWindow.HistoryOrders.InfoRight,
                                Orders = employeeTabNumberWindow.HistoryOrders.OrderItems?.Select(
                                    (PastOrderDto info) =>
                                        new PastOrderInfo(info)).ToArray(),
                                IsHidden = employeeTabNumberWindow.HistoryOrders.IsHiddenInUnderCheckArea,
                                IsHiddenZeroPrice = employeeTabNumberWindow.HistoryOrders.IsHiddenZeroPrice
                            };

                            windowInfo.HistoryOrders.CreateControl(dicButtons, FolderConfig);
                        }

                        break;
                    case KitchenListWindow kitchenListWindow:
                        {
                            log?.Info("ModalInfo: modal Type: KitchenListWindow");
                            modalInfo = new ModalInfo();
                            modalInfo.MainControls =
                                kitchenListWindow.CreateControl(dicButtons, ControlInfoFactory, FolderConfig);
                            modalInfo.ActionType = InputType.KitchenListInput;
                            // Title1 is used three times: as input text, as message and as info
                            // text.
                            windowInfo.InputText = kitchenListWindow.Title1;
                            log?.Info("ModalInfo: InputText: " + windowInfo.InputText);
                            windowInfo.Message = kitchenListWindow.Title1;
                            windowInfo.InfosForControls.InfoText = kitchenListWindow.Title1;
                            // Choices are added to the existing Choice list rather than replacing
                            // it, and only when the source has at least one entry;
                            // SelectedPosition is set either way.
                            if (kitchenListWindow.Choice1?.Count > 0)
                            {
                                windowInfo.InfosForControls.Choice.Choices.AddRange(
                                    kitchenListWindow.Choice1.Select(
                                        c => new KeyValuePair<string?, string?>(c.Key, c.Value)));
                            }

                            windowInfo.InfosForControls.Choice.SelectedPosition = kitchenListWindow.Selected1;
                            if (kitchenListWindow.Choice2?.Count > 0)
                            {
                                windowInfo.InfosForControls.ChoiceSecond.Choices.AddRange(
                                    kitchenListWindow.Choice2.Select(
                                        c => new KeyValuePair<string?, string?>(c.Key, c.Value)));
                            }

                            windowInfo.InfosForControls.ChoiceSecond.SelectedPosition = kitchenListWindow.Selected2;
                            modalInfo.Width = 1.2;
                            modalInfo.Height = 0.8;

                            // Text blocks are picked from the built controls in order; the second
                            // one gets Title2 as its text, and both of the first two are set to
                            // font size 18.
                            ITextBlockControlInfo?[] textBlockControlInfos = modalInfo.MainControls
                                .Where(c => c is ITextBlockControlInfo).Select(c => c as ITextBlockControlInfo)
                                .ToArray();
                            // With fewer than two text blocks Title2 is not shown and the font
                            // sizes are left as built.
                            if (textBlockControlInfos.Length > 1)
                            {
                                windowInfo.InfosForControls.TextForTextBlock.Add(textBlockControlInfos[1], kitchenListWindow.Title2);
                                textBlockControlInfos[0].FontSize = 18;
                                textBlockControlInfos[1].FontSize = 18;
                            }

                            break;
                        }
                    // Error modals start at 0.47 by 0.4 and grow with message length: over 256
                    // characters gives 0.6 by 0.5875 (height times 1.5, width times 1.25); 91 to
                    // 256 characters gives 0.5 by 0.5875; shorter messages keep the base size.
                    case ErrorWindow errorWindow:
                        log?.Info("ModalInfo: modal Type: ErrorWindow");
                        modalInfo = new ModalInfo();
                        modalInfo.MainControls = errorWindow.CreateControl(dicButtons, ControlInfoFactory,
                            FolderConfig);
                        modalInfo.ActionType = InputType.ErrorMessageWindow;
                        windowInfo.Message = errorWindow.Message;
                        modalInfo.Width = 0.47;
                        modalInfo.Height = 0.4;
                        // Message comes from errorWindow.Message just above, so its Length is read
                        // directly.
                        if (windowInfo.Message.Length > 256)
                        {
                            modalInfo.Height = modalInfo.Height * 1.5;
                            modalInfo.Width = modalInfo.Width * 1.25;
                        }
                        else if (windowInfo.Message.Length > 90)
                        {
                            modalInfo.Height = modalInfo.Height * 1.25;
                            modalInfo.Width = modalInfo.Width * 1.25;
                        }

                        break;
                    // Same ActionType as an error modal, so input from either is returned as
                    // ErrorWindowInput; a message over 115 characters scales both sides by 1.25,
                    // giving 0.5 by 0.5875.
                    case MessageWindow messageWindow:
                        log?.Info("ModalInfo: modal Type: MessageWindow");
                        modalInfo = new ModalInfo();
                        modalInfo.MainControls = messageWindow.CreateControl(dicButtons, ControlInfoFactory,
                            FolderConfig);
                        modalInfo.ActionType = InputType.ErrorMessageWindow;
                        windowInfo.Message = messageWindow.Message;
                        modalInfo.Width = 0.47;
                        modalInfo.Height = 0.4;
                        if (windowInfo.Message.Length > 115)
                        {
                            modalInfo.Height = modalInfo.Height * 1.25;
                            modalInfo.Width = modalInfo.Width * 1.25;
                        }

                        break;
                    // A spinner has no controls and no size set; only the ActionType marks it.
                    case SpinnerWindow _:
                        log?.Info("ModalInfo: modal Type: SpinnerWindow");
                        modalInfo = new ModalInfo();
                        modalInfo.ActionType = InputType.Spinner;
                        break;
                    // Three layouts: the compensation and print-cheque order lists at 1.4 by 0.75
                    // with their own history, the promo info at 1.3 by 0.95 with report text, and
                    // any other choice at 0.55 by 0.55.
                    case ChoiceWindow choiceWindow:
                        log?.Info("ModalInfo: modal Type: ChoiceWindow");
                        modalInfo = new ModalInfo();
                        modalInfo.MainControls =
                            choiceWindow.CreateControl(dicButtons, ControlInfoFactory, FolderConfig);
                        modalInfo.ActionType = InputType.ChoiceInput;
                        if (choiceWindow is OrderInfoForСompensationWindow ||
                            choiceWindow is OrderInfoForPrintChequeWindow)
                        {
                            modalInfo.Width = 1.4;
                            modalInfo.Height = 0.75;
                            // Both order-list window types expose Orders, so the cast picks
                            // whichever type this is; the history built here replaces any earlier
                            // HistoryOrders.
                            PastOrderDto[] orders = choiceWindow is OrderInfoForСompensationWindow
                                ? ((OrderInfoForСompensationWindow)choiceWindow).Orders
                                : ((OrderInfoForPrintChequeWindow)choiceWindow).Orders;
                            windowInfo.HistoryOrders = new HistoryOrdersInfo
                            {
                                SelectedOrder = choiceWindow.SelectedPosition,
                                Orders = orders.Select((PastOrderDto info) => new PastOrderInfo(info))
                                    .ToArray()
                            };
                            // Hides the history zone used by the main screen while this order list
                            // is shown.
                            windowInfo.ShowHistoryZoneB = false;
                        }
                        else if (choiceWindow is PromoChoiceInfoWindow promoChoiceInfoWindow)
                        {
                            // The promo text goes into windowInfo.Report, which only the
                            // NormalWindow path of DataResiver creates.
                            modalInfo.Width = 1.3;
                            modalInfo.Height = 0.95;
                            windowInfo.Report.Name = promoChoiceInfoWindow.ReportName;
                            windowInfo.Report.Text = promoChoiceInfoWindow.ReportText;
                        }
                        else
                        {
                            modalInfo.Width = 0.55;
                            modalInfo.Height = 0.55;
                        }

                        // Choices are added only when present, but Question and SelectedPosition
                        // are always copied.
                        if (choiceWindow.Choices?.Count > 0)
                        {
                            windowInfo.InfosForControls.Choice.Choices.AddRange(
                                choiceWindow.Choices.Select(c => new KeyValuePair<string?, string?>(c.Key, c.Value)));
                        }

                        windowInfo.InfosForControls.InfoText = choiceWindow.Question;
                        windowInfo.InfosForControls.Choice.SelectedPosition = choiceWindow.SelectedPosition;
                        log?.Info(
                            $"ModalInfo: SelectedPosition: {choiceWindow.SelectedPosition}");
                        break;
                    // The product info text goes into Message and the image into windowInfo.Image.
                    case ProductInfoWindow productInfoWindow:
                        log?.Info("ModalInfo: modal Type: ProductInfoWindow");
                        modalInfo = new ModalInfo();
                        modalInfo.MainControls =
                            productInfoWindow.CreateControl(dicButtons, ControlInfoFactory, FolderConfig);
                        modalInfo.ActionType = InputType.ProductInfoInput;
                        modalInfo.Width = 0.8;
                        modalInfo.Height = 0.5;
                        windowInfo.Message = productInfoWindow.Info;
                        windowInfo.Image = productInfoWindow.Image;
                        break;
                    // The payment data here replaces the PaymentInfo built for the main window
                    // with one holding only Received and Change.
                    case PaymentWaitWindow paymentWaitWindow:
                        log?.Info("ModalInfo: modal Type: PaymentWaitWindow");
                        modalInfo = new ModalInfo();
                        modalInfo.MainControls =
                            paymentWaitWindow.CreateControl(dicButtons, ControlInfoFactory, FolderConfig);
                        modalInfo.ActionType = InputType.PaymentWaitWindow;
                        modalInfo.Width = 0.55;
                        modalInfo.Height = 0.45;
                        windowInfo.Message = paymentWaitWindow.Message;
                        windowInfo.InfosForControls.InfoText = paymentWaitWindow.PaymentSum;
                        // ForPayment is left at its default; the amount due is shown through
                        // InfoText from PaymentSum instead.
                        windowInfo.Payment = new PaymentInfo
                        {
                            Received = paymentWaitWindow.CurrentValue,
                            Change = paymentWaitWindow.ChangeValue
                        };
                        break;
                    // Shares the PaymentWaitWindow ActionType, so input from it also becomes
                    // PaymentWaitInput; it differs only in size, 0.5 by 0.55.
                    case PaymentWaitCancelWindow paymentWaitCancelWindow:
                        log?.Info("ModalInfo: modal Type: PaymentWaitWindow");
                        modalInfo = new ModalInfo();
                        modalInfo.MainControls = paymentWaitCancelWindow.CreateControl(dicButtons, ControlInfoFactory,
                            FolderConfig);
                        modalInfo.ActionType = InputType.PaymentWaitWindow;
                        modalInfo.Width = 0.5;
                        modalInfo.Height = 0.55;
                        windowInfo.Payment = new PaymentInfo
                        {
                            Received = paymentWaitCancelWindow.CurrentValue,
                            Change = paymentWaitCancelWindow.ChangeValue
                        };
                        windowInfo.Message = paymentWaitCancelWindow.Message;
                        windowInfo.InfosForControls.InfoText = paymentWaitCancelWindow.PaymentSum;
                        break;
                    // When NeedShutdown is set, an application shutdown is queued on the UI
                    // thread, yet the modal is still built and sent, so the screen is updated
                    // before the queued shutdown runs.
                    case WriteOffWaitWindow writeOffWaitWindow:
                        log?.Info("ModalInfo: modal Type: WriteOffWaitWindow");
                        if (writeOffWaitWindow.NeedShutdown)
                        {
                            log?.Warn("A shutdown UI task has been added to the task manager.");
                            // Posting at Loaded priority lets the dispatcher handle the current
                            // update first; shutdown happens only under a classic desktop
                            // lifetime, otherwise the posted action does nothing.
                            Dispatcher.UIThread.Post(
                                () =>
                                {
                                    if (Avalonia.Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime
                                        desktopLifetime)
                                    {
                                        desktopLifetime.Shutdown();
                                    }
                                },
                                DispatcherPriority.Loaded);
                        }

                        // Uses the same ActionType as the payment wait modal, so its buttons are
                        // sent back as PaymentWaitInput.
                        modalInfo = new ModalInfo();
                        modalInfo.MainControls = writeOffWaitWindow.CreateControl(dicButtons, ControlInfoFactory,
                            FolderConfig);
                        modalInfo.ActionType = InputType.PaymentWaitWindow;
                        modalInfo.Width = 0.65;
                        modalInfo.Height = 0.35;
                        windowInfo.Message = writeOffWaitWindow.Message;
                        windowInfo.InfosForControls.InfoText = writeOffWaitWindow.PaymentSum;
                        break;
                    case ProcessWaitWindow processWaitWindow:
                        log?.Info("ModalInfo: modal Type: ProcessWaitWindow");
                        modalInfo = new ModalInfo
                        {
                            MainControls = processWaitWindow.CreateControl(dicButtons, ControlInfoFactory, FolderConfig),
                            ActionType = InputType.ProcessWaitWindow,
                            Width = 0.65,
                            Height = 0.35
                        };
                        windowInfo.Message = processWaitWindow.Message;
                        // Only the executable path is passed on; ProcessLauncherInfo is built from
                        // it here.
                        windowInfo.ProcessLauncherInfo = new ProcessLauncherInfo(processWaitWindow.ExecutablePath);
                        break;
                    // The report message is used both as the modal message and as the report name.
                    case ReportWindow reportWindow:
                        log?.Info("ModalInfo: modal Type: ReportWindow");
                        modalInfo = new ModalInfo();
                        modalInfo.MainControls = reportWindow.CreateControl(dicButtons, ControlInfoFactory, FolderConfig);
                        modalInfo.ActionType = InputType.ReportWindow;
                        modalInfo.Width = 1.0;
                        modalInfo.Height = 0.8;
                        windowInfo.Message = reportWindow.Message;
                        windowInfo.Report.Name = reportWindow.Message;
                        windowInfo.Report.Text = reportWindow.Text;
                        break;
                    // Progress-type modals write into windowInfo.Progress, which DataResiver
                    // created before calling this method.
                    case ProgressWindow progressWindow:
                        log?.Info("ModalInfo: modal Type: ProgressWindow");
                        modalInfo = new ModalInfo();
                        modalInfo.MainControls = progressWindow.CreateControl(dicButtons, ControlInfoFactory, FolderConfig);
                        modalInfo.ActionType = InputType.ProgressWindow;
                        modalInfo.Width = 0.8;
                        modalInfo.Height = 0.6;
                        windowInfo.Message = progressWindow.Message;
                        windowInfo.Progress.Name = progressWindow.Message;
                        windowInfo.Progress.Text = progressWindow.Text;
                        windowInfo.Progress.Steps = progressWindow.Steps;
                        break;
                    // Filled the same way as ProgressWindow and shares its ActionType and size.
                    case BumpLoadStatusModalWindow bumpLoadStatusModalWindow:
                        log?.Info("ModalInfo: modal Type: BumpLoadStatusModalWindow");
                        modalInfo = new ModalInfo();
                        modalInfo.MainControls = bumpLoadStatusModalWindow.CreateControl(dicButtons, ControlInfoFactory,
                            FolderConfig);
                        modalInfo.ActionType = InputType.ProgressWindow;
                        modalInfo.Width = 0.8;
                        modalInfo.Height = 0.6;
                        windowInfo.Message = bumpLoadStatusModalWindow.Message;
                        windowInfo.Progress.Name = bumpLoadStatusModalWindow.Message;
                        windowInfo.Progress.Text = bumpLoadStatusModalWindow.Text;
                        windowInfo.Progress.Steps = bumpLoadStatusModalWindow.Steps;
                        break;
                    // An empty or null step list is only logged; the null or empty Steps value is
                    // still passed on to Progress.
                    case LoadStateUiModalWindow loadStateUiModalWindow:
                        log?.Info("ModalInfo: modal Type: LoadStateUiModalWindow");
                        modalInfo = new ModalInfo();
                        modalInfo.MainControls =
                            loadStateUiModalWindow.CreateControl(dicButtons, ControlInfoFactory, FolderConfig);
                        // Both null and zero steps give the same warning.
                        if (loadStateUiModalWindow.Steps == null || loadStateUiModalWindow.Steps.Count == 0)
                        {
                            log?.Warn("LoadStateUI: empty step list");
                        }

                        modalInfo.ActionType = InputType.ProgressWindow;
                        modalInfo.Width = 0.8;
                        modalInfo.Height = 0.6;
                        windowInfo.Message = loadStateUiModalWindow.Message;
                        windowInfo.Progress.Name = loadStateUiModalWindow.Message;
                        windowInfo.Progress.Text = loadStateUiModalWindow.Text;
                        windowInfo.Progress.Steps = loadStateUiModalWindow.Steps;
                        break;
                    // Mobile orders are shown in aqua and the info text in black; the check
                    // positions come from the window's Check.
                    case MobileOrdersWindow mobileOrdersWindow:
                        log?.Info("ModalInfo: modal Type: MobileOrdersWindow");
                        modalInfo = new ModalInfo
                        {
                            MainControls = mobileOrdersWindow.CreateControl(dicButtons, ControlInfoFactory,
                                FolderConfig),
                            ActionType = InputType.MobileOrderWindowInput,
                            Width = 0.9,
                            Height = 0.9
                        };
                        windowInfo.MobileOrdersInfo = new MobileOrdersInfo();
                        windowInfo.MobileOrdersInfo.Check = new CheckForMobileOrderInfo();
                        windowInfo.MobileOrdersInfo.Check.Positions =
                            mobileOrdersWindow.Check.FillCheckPositions();
                        windowInfo.MobileOrdersInfo.Message = mobileOrdersWindow.Message;
                        // Orders is set only when there is at least one order; otherwise it keeps
                        // its default from MobileOrdersInfo.
                        if (mobileOrdersWindow.Orders.Any())
                        {
                            windowInfo.MobileOrdersInfo.Orders = mobileOrdersWindow.Orders.Select(order =>
                                new MobileOrderInfo
                                {
                                    Number = order.Number,
                                    Title = order.Title,
                                    IsSelect = order.IsSelect,
                                    BackgroundColor = Color.Aqua.Name
                                }).ToArray<IMobileOrderInfo>();
                        }

                        windowInfo.InfosForControls.InfoText = mobileOrdersWindow.InfoText;
                        windowInfo.InfosForControls.InfoTextColor = Color.Black.Name;

                        // The text blocks are styled by position: the first is left-aligned with
                        // margin 10, the second right-aligned with NoOrder text, the third and
                        // fourth get the Or text, with font size 16 from the second on; missing
                        // blocks are skipped by the length checks.
                        ITextBlockControlInfo?[] mobileOrderTextBlockControlInfos =
                            modalInfo.MainControls.OfType<ITextBlockControlInfo>().ToArray();
                        if (mobileOrderTextBlockControlInfos.Length != 0)
                        {
                            mobileOrderTextBlockControlInfos[0].TextAligment = "Left";
                            mobileOrderTextBlockControlInfos[0].Margin = "10";
                        }

                        if (mobileOrderTextBlockControlInfos.Length > 1)
                        {
                            mobileOrderTextBlockControlInfos[1].FontSize = 16;
                            mobileOrderTextBlockControlInfos[1].TextAligment = "Right";
                            windowInfo.InfosForControls.TextForTextBlock.Add(mobileOrderTextBlockControlInfos[1], mobileOrdersWindow.NoOrder);
                        }

                        if (mobileOrderTextBlockControlInfos.Length > 2)
                        {
                            mobileOrderTextBlockControlInfos[2].FontSize = 16;
                            windowInfo.InfosForControls.TextForTextBlock.Add(mobileOrderTextBlockControlInfos[2], mobileOrdersWindow.Or);
                        }

                        if (mobileOrderTextBlockControlInfos.Length > 3)
                        {
                            mobileOrderTextBlockControlInfos[3].FontSize = 16;
                            windowInfo.InfosForControls.TextForTextBlock.Add(mobileOrderTextBlockControlInfos[3], mobileOrdersWindow.Or);
                        }

                        break;
                    // Styles up to three text blocks: the first left-aligned at size 20, the
                    // second left-aligned at 16 with EnterNumber text, the third at 16 with Also
                    // text; the first two get a left margin of 15.
                    case FindMobileOrderWindow findMobileOrderWindow:
                        log?.Info("ModalInfo: modal Type: FindMobileOrderWindow");
                        modalInfo = new ModalInfo();
                        modalInfo.MainControls =
                            findMobileOrderWindow.CreateControl(dicButtons, ControlInfoFactory, FolderConfig);
                        modalInfo.ActionType = InputType.MobileOrderWindowInput;
                        modalInfo.Width = 0.9;
                        modalInfo.Height = 0.9;
                        windowInfo.InputText = findMobileOrderWindow.Search;
                        log?.Info("ModalInfo: InputText: " + windowInfo.InputText);
                        windowInfo.InfosForControls.InfoText = findMobileOrderWindow.InfoText;
                        windowInfo.InfosForControls.InfoTextColor = Color.Black.Name;

                        // OfType keeps only the text blocks, in the order CreateControl produced
                        // them, which is what the index-based styling relies on.
                        ITextBlockControlInfo?[] findMobileOrderTextBlockControlInfos =
                            modalInfo.MainControls.OfType<ITextBlockControlInfo>().ToArray();
                        if (findMobileOrderTextBlockControlInfos.Length != 0)
                        {
                            findMobileOrderTextBlockControlInfos[0].TextAligment = "Left";
                            findMobileOrderTextBlockControlInfos[0].FontSize = 20;
                            findMobileOrderTextBlockControlInfos[0].Margin = "15,0,0,0";
                        }

                        if (findMobileOrderTextBlockControlInfos.Length > 1)
                        {
                            findMobileOrderTextBlockControlInfos[1].TextAligment = "Left";
                            findMobileOrderTextBlockControlInfos[1].FontSize = 16;
                            findMobileOrderTextBlockControlInfos[1].Margin = "15,0,0,0";
                            windowInfo.InfosForControls.TextForTextBlock.Add(findMobileOrderTextBlockControlInfos[1], findMobileOrderWindow.EnterNumber);
                        }

                        if (findMobileOrderTextBlockControlInfos.Length > 2)
                        {
                            findMobileOrderTextBlockControlInfos[2].FontSize = 16;
                            windowInfo.InfosForControls.TextForTextBlock.Add(findMobileOrderTextBlockControlInfos[2], findMobileOrderWindow.Also);
                        }

                        break;
                    // Built like the mobile orders modal, but orders are shown in light salmon and
                    // the info text in dark red, and no text blocks are restyled.
                    case MobileCancelledOrdersWindow mobileCanclledOrdersWindow:
                        log?.Info("ModalInfo: modal Type: MobileCancelledOrdersWindow");
                        modalInfo = new ModalInfo
                        {
                            MainControls = mobileCanclledOrdersWindow.CreateControl(dicButtons, ControlInfoFactory,
                                FolderConfig),
                            ActionType = InputType.MobileOrderWindowInput,
                            Width = 0.9,
                            Height = 0.9
                        };
                        windowInfo.MobileOrdersInfo = new MobileOrdersInfo();
                        windowInfo.MobileOrdersInfo.Check = new CheckForMobileOrderInfo();
                        windowInfo.MobileOrdersInfo.Check.Positions =
                            mobileCanclledOrdersWindow.Check.FillCheckPositions();
                        windowInfo.MobileOrdersInfo.Message = mobileCanclledOrdersWindow.Message;
                        if (mobileCanclledOrdersWindow.Orders.Any())
                        {
                            windowInfo.MobileOrdersInfo.Orders = mobileCanclledOrdersWindow.Orders.Select(order =>
                                new MobileOrderInfo
                                {
                                    Number = order.Number,
                                    Title = order.Title,
                                    IsSelect = order.IsSelect,
                                    BackgroundColor = Color.LightSalmon.Name
                                }).ToArray<IMobileOrderInfo>();
                        }

                        windowInfo.InfosForControls.InfoText = mobileCanclledOrdersWindow.InfoText;
                        windowInfo.InfosForControls.InfoTextColor = Color.DarkRed.Name;

                        break;
                    // The expired orders are handed over as the window's list, without copying
                    // each entry.
                    case ExpiredKitchenOrdersWindow expiredKitchenOrdersWindow:
                        log?.Info("ModalInfo: modal Type: ExpiredKitchenOrdersWindow");
                        modalInfo = new ModalInfo();
                        modalInfo.MainControls = expiredKitchenOrdersWindow.CreateControl(dicButtons, ControlInfoFactory, FolderConfig);
                        modalInfo.ActionType = InputType.ExpiredKitchenOrdersInput;
                        modalInfo.Width = 0.8;
                        modalInfo.Height = 0.6;

                        windowInfo.ExpiredKitchenOrdersInfo = new ExpiredKitchenOrdersInfo();
                        windowInfo.ExpiredKitchenOrdersInfo.KitchenOrders = expiredKitchenOrdersWindow.ExpiredKitchenOrders;
                        break;
                    // Any other modal type still gets its controls, but no size is set and input
                    // comes back as PopWindowInput.
                    default:
                        log?.Warn("ModalInfo: modal Type: DEFAULT");
                        modalInfo = new ModalInfo();
                        modalInfo.MainControls = modal.CreateControl(dicButtons, ControlInfoFactory, FolderConfig);
                        modalInfo.ActionType = InputType.PopWindowInput;
                        break;
                }

                // Every case above assigns modalInfo, so it is not null here.
                log?.Info("ModalInfo: ActionType: " + Enum.GetName(typeof(InputType), modalInfo.ActionType));
                // The inner call gets the same windowInfo, so fields it writes overwrite those set
                // by this modal.
                modalInfo.Modal = CreateModalInfo(modal.Modal, windowInfo);
            }

            return modalInfo;
        }

        /// <summary>
        /// Turns a UI action into an agent Input and hands it to the agent. A non-IInputInfo or
        /// null action becomes GraphicInitialized, which asks for a fresh screen. The handoff
        /// blocks on Agent.emptyView until the agent has taken the previous input, sets the new
        /// one, then releases Agent.fullView so the agent can read it.
        /// </summary>
        public void SendAction(object action)
        {
            // The "as" cast means any object that is not an IInputInfo is handled like null.
            IInputInfo? inputInfo = action as IInputInfo;
            Input input = null;

            RenderInfo renderTime = RenderingMeasureExtension.GetLastRenderTime();

            // The last render timings are recorded before the new input is logged; the millisecond
            // values are cast to int.
            PerformanceMeasurement.Current.SetLastRenderInfo(
                renderTime.LastRenderingStarted,
                (int)renderTime.LastRenderingLastedMs,
                (int)renderTime.LastRenderingProcTimeMs);

            // Called for every action, including a null one, which is logged as "NULL".
            PerformanceMeasurement.Current.LogMeasurementAndRecordNewUserInput(
                inputInfo == null ? "NULL" : $"SendAction {inputInfo.Id} {inputInfo.Type.ToString()}",
                DateTime.Now);

            if (inputInfo != null)
            {
                // This Guid is stored on the input and logged, so DataResiver can report the same
                // action when the agent replies.
                Guid actionGuid = Guid.NewGuid();
                log?.Info($"SendAction {inputInfo.Id} {inputInfo.Type.ToString()}");
                perfActLog.LogActionGuid(actionGuid, "AgentModel.SendAction", "SendAction");
                // NormalWindowInput is the default: the first six cases fill one of its
                // sub-inputs, the others replace it with a modal-specific input, and any type not
                // listed leaves a NormalWindowInput with no sub-input set.
                input = new NormalWindowInput();
                // Each InputType here matches the ActionType set by DataResiver or
                // CreateModalInfo; for example a button on an error or message modal arrives as
                // ErrorMessageWindow and becomes ErrorWindowInput.
                switch (inputInfo.Type)
                {
                    case InputType.Buttons10Input:
                        if (input is NormalWindowInput normalWindowInput)
                        {
                            normalWindowInput.aboveInput = new Buttons10Input { buttonId = inputInfo.Id };
                        }

                        break;
                    case InputType.Block10X12X14Input:
                        if (input is NormalWindowInput normalWindowInput2)
                        {
                            normalWindowInput2.blockInput = new Block10X12Input { buttonId = inputInfo.Id };
                        }

                        break;
                    // These three block types all map to a plain BlockInput in the block slot.
                    case InputType.Block811Input:
                    case InputType.Block34Input:
                    case InputType.PaymentInput:
                        if (input is NormalWindowInput normalWindowInput3)
                        {
                            normalWindowInput3.blockInput = new BlockInput { buttonId = inputInfo.Id };
                        }

                        break;
                    case InputType.AboveBlockInput:
                        if (input is NormalWindowInput normalWindowInput4)
                        {
                            normalWindowInput4.aboveInput = new AboveBlockInput { buttonId = inputInfo.Id };
                        }

                        break;
                    case InputType.ReceiptInput:
                        if (input is NormalWindowInput normalWindowInput5)
                        {
                            normalWindowInput5.receiptInput = new ReceiptInput { buttonId = inputInfo.Id };
                        }

                        break;
                    case InputType.UnderReceiptInput:
                        if (input is NormalWindowInput normalWindowInput6)
                        {
                            normalWindowInput6.underInput = new UnderReceiptInput { buttonId = inputInfo.Id };
                        }

                        break;
                    case InputType.PinWindow:
                        input = new PinWindowInput { buttonId = inputInfo.Id };
                        break;
                    case InputType.PaymentWaitWindow:
                        input = new PaymentWaitInput { buttonId = inputInfo.Id };
                        break;
                    case InputType.ProcessWaitWindow:
                        input = new ProcessWaitInput { buttonId = inputInfo.Id };
                        break;
                    case InputType.EmployeeTabNumberInput:
                        input = new EmployeeTabNumberWindowInput { buttonId = inputInfo.Id };
                        break;
                    case InputType.ErrorMessageWindow:
                        input = new ErrorWindowInput { buttonId = inputInfo.Id };
                        break;
                    case InputType.PopWindowInput:
                        input = new PopWindowInput { buttonId = inputInfo.Id };
                        break;
                    case InputType.ChoiceInput:
                        input = new ChoiceWindowInput { buttonId = inputInfo.Id };
                        break;
                    // The only mapped input that carries no button id.
                    case InputType.CommandDiagram5c:
                        input = new GraphicClosing();
                        break;
                    case InputType.ReportWindow:
                        input = new ReportWindowInput { buttonId = inputInfo.Id };
                        break;
                    case InputType.ProgressWindow:
                        input = new ProgressWindowInput { buttonId = inputInfo.Id };
                        break;
                    case InputType.DriveThruWindowInput:
                        input = new DriveThruWindowInput { buttonId = inputInfo.Id };
                        break;
                    case InputType.MobileOrderWindowInput:
                        input = new MobileOrderWindowInput { buttonId = inputInfo.Id };
                        break;
                    case InputType.PingWindowInput:
                        input = new PingWindowInput { buttonId = inputInfo.Id };
                        break;
                    case InputType.ProductInfoInput:
                        input = new ProductInfoInput { buttonId = inputInfo.Id };
                        break;
                    case InputType.KitchenListInput:
                        input = new KitchenListInput { buttonId = inputInfo.Id };
                        break;
                    case InputType.ExpiredKitchenOrdersInput:
                        input = new ExpiredKitchenOrdersInput { buttonId = inputInfo.Id };
                        break;
                }

                // Set after the switch so every mapped input, including a replaced one, carries
                // the Guid.
                input.actionGuid = actionGuid;
            }
            else
            {
                // The null path sets no action Guid.
                log?.Info("SendAction is NULL");
                input = new GraphicInitialized();
            }

            if (input != null)
            {
                log?.Info("Before Agent.emptyView.WaitOne");
                // Blocks the calling thread until the agent signals that the previous input slot
                // is free; if the agent never does, this call does not return.
                Agent.emptyView.WaitOne();
                log?.Info("After Agent.emptyView.WaitOne");

                // The input is dropped silently when the agent has no UserActionsComponent, yet
                // fullView is still released.
                if (Agent.UserActionsComponent != null)
                {
                    Agent.UserActionsComponent.Input = input;
                }

                log?.Info("Before Agent.fullView.Release");
                // Signals the agent that a new input is ready; this must follow the assignment
                // above so the agent never reads a stale value.
                Agent.fullView.Release();
                log?.Info("After Agent.fullView.Release");
            }
        }

        /// <summary>
        /// Start-up entry point: stores the argument as Id, starts the agent with it, then sends a
        /// null action so the agent gets GraphicInitialized and produces the first screen.
        /// </summary>
        public void LetsGo(string argument)
        {
            Id = argument;
            Agent.Start(argument);
            // Runs the emptyView and fullView handoff, so LetsGo blocks until the agent accepts
            // this first input.
            SendAction(null);
        }

        /// <summary>
        /// Only unsubscribes DataResiver from the agent; the agent itself is not stopped and
        /// SendAction can still be called.
        /// </summary>
        public void Stop()
        {
            Agent.Event -= DataResiver;
        }
    }
}
