/*
 * Tracks two kitchen groups and a two-list monitor picker, and builds the text commands that query
 * kitchens and switch them on or off. TryProcessKitchenStatus stores the first two status entries
 * as the first and second kitchen; the enable checks, GetKitchenNumber and the terminal and
 * turn-off commands read that stored pair and return false, zero, an empty GUID or an empty string
 * until it is set. ProcessKitchenTerminalsData seeds the picker for one kitchen, and the add and
 * remove methods then move monitors between the available and selected lists, replacing the whole
 * selection object each time. ProcessLeftListSelection and ProcessRightListSelection set the index
 * that the single-monitor moves act on. CreateTurnOnKitchenCommand turns the selected list into a
 * switch command, and ProcessSwitchKitchen writes a switch result back into the stored pair.
 */
#region using

using System;
using System.Globalization;
using System.Linq;
using Entities.Enums;
using Entities.Models;
using InterComponentContracts.Dto.Kitchen;
using NLog;
using Brarovo.Front.Api.TordeNo.Common;

#endregion

namespace BusinessLogicComponent.Controller
{
    public class MultipleKitchenService
    {
        #region Fields

        /// <summary>
        /// Only stored here; no method in this class reads it.
        /// </summary>
        public readonly bool IsMultipleKitchenSupportEnabled;

        private readonly ILogger logger;

        /// <summary>
        /// Null until TryProcessKitchenStatus succeeds. Each success replaces the whole object,
        /// while ProcessSwitchKitchen replaces just one of its two groups.
        /// </summary>
        private KitchensConfiguration kitchens;

        #endregion

        #region Constuctor

        public MultipleKitchenService(ILogger logger, bool isMultipleKitchenSupportEnabled)
        {
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            IsMultipleKitchenSupportEnabled = isMultipleKitchenSupportEnabled;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Null until ProcessKitchenTerminalsData runs. The move methods assign a new instance, so
        /// a reference a caller kept from earlier will not show the moved monitors. The two index
        /// setters, by contrast, change the current instance in place.
        /// </summary>
        public KitchenMonitorSelectionData KitchenMonitorSelectionData { get; private set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Takes no arguments and returns fixed text; the trailing space is part of the string.
        /// </summary>
        public static string CreateGetKitchenAndQueueStatusesCommand()
        {
            return $"GetKitchenStatuses ";
        }

        public string CreateGetKitchenTerminalsCommand(KitchenNumber kitchenNumber)
        {
            // Before any status is stored, the null-conditional falls back to Guid.Empty rather
            // than throwing, so a command is still produced.
            var terminalGroupGuid = kitchenNumber switch
            {
                KitchenNumber.First => kitchens?.FirstKitchen.Id ?? Guid.Empty,
                KitchenNumber.Second => kitchens?.SecondKitchen.Id ?? Guid.Empty,
                _ => throw new ArgumentOutOfRangeException(nameof(kitchenNumber), kitchenNumber, null)
            };
            return $"GetKitchenTerminals {terminalGroupGuid}";
        }

        public bool IsKitchenEnabled(KitchenNumber kitchenNumber)
        {
            // Returns false for either kitchen while no status has been stored.
            return kitchenNumber switch
            {
                KitchenNumber.First => kitchens?.FirstKitchen.IsActive ?? false,
                KitchenNumber.Second => kitchens?.SecondKitchen.IsActive ?? false,
                _ => throw new ArgumentOutOfRangeException(nameof(kitchenNumber), kitchenNumber, null)
            };
        }

        public bool IsAllKitchenEnabled()
        {
            // True only when both stored groups are active; false before any status is stored.
            return (kitchens?.FirstKitchen.IsActive ?? false) && (kitchens?.SecondKitchen.IsActive ?? false);
        }

        public bool TryProcessKitchenStatus(KitchenStatusDto[] data)
        {
            logger.TraceArgument("NewKitchenStatusDto", data);
            try {
                // Only the length is checked. Entries past the second are ignored, and a null
                // array throws inside the try, is logged and yields false.
                var isSuccessful = IsDataHasTwoKitchen(data);
                if (isSuccessful) {
                    // Array order decides the mapping: element 0 becomes the first kitchen and
                    // element 1 the second.
                    kitchens = new KitchensConfiguration()
                    {
                        FirstKitchen = new KitchenGroup(data[0].Id, data[0].IsActive),
                        SecondKitchen = new KitchenGroup(data[1].Id, data[1].IsActive)
                    };
                }

                return isSuccessful;
            }
            catch (Exception e) {
                logger.Error(e);
            }

            return false;
        }

        public void ProcessKitchenTerminalsData(
            Guid kitchenId,
            KitchenTerminalDto[] kitchenTerminalDto)
        {
            // Inactive terminals go to the available list and active ones to the selected list, so
            // the picker opens showing what is already switched on.
            var availableMonitors = new KitchenMonitorSelectionGroup()
            {
                SelectedMonitorIndex = 0,
                Monitors = kitchenTerminalDto
                    .Where(m => !m.IsActive)
                    .Select(MapTo)
                    .OrderBy(km => km.Type == KitchenMonitorsType.Mfy)
                    .ThenBy(km => km.Type)
                    .ThenBy(km => km.Name)
                    .ToArray()
            };
            var selectedMonitors = new KitchenMonitorSelectionGroup()
            {
                SelectedMonitorIndex = 0,
                Monitors = kitchenTerminalDto
                    .Where(m => m.IsActive)
                    .Select(MapTo)
                    .OrderBy(km => km.Type == KitchenMonitorsType.Mfy)
                    .ThenBy(km => km.Type)
                    .ThenBy(km => km.Name)
                    .ToArray()
            };

            // Replaces any earlier picker state, even one for a different kitchen, and resets both
            // indexes to 0.
            KitchenMonitorSelectionData = new KitchenMonitorSelectionData()
            {
                KitchenGuid = kitchenId,
                AvailableMonitors = availableMonitors,
                SelectedMonitors = selectedMonitors
            };
        }

        public void AddAllMonitors()
        {
            if (KitchenMonitorSelectionData is null) {
                logger.Warn("SelectAllKitchenMonitors called but KitchenMonitorSelectionData is null");
                return;
            }

            var current = KitchenMonitorSelectionData;
            // Merges both lists and re-sorts them, so everything becomes selected and the
            // available list is left empty.
            var newSelected = current.AvailableMonitors.Monitors.Concat(current.SelectedMonitors.Monitors)
                .OrderBy(x => x.Type == KitchenMonitorsType.Mfy)
                .ThenBy(x => x.Type)
                .ThenBy(x => x.Name)
                .ToArray();

            KitchenMonitorSelectionData = new KitchenMonitorSelectionData()
            {
                KitchenGuid = current.KitchenGuid,
                AvailableMonitors = new KitchenMonitorSelectionGroup()
                {
                    SelectedMonitorIndex = 0,
                    Monitors = Array.Empty<KitchenMonitor>()
                },
                SelectedMonitors = new KitchenMonitorSelectionGroup()
                {
                    SelectedMonitorIndex = 0,
                    Monitors = newSelected
                }
            };
        }

        public void AddSelectedMonitor()
        {
            if (KitchenMonitorSelectionData is null) {
                logger.Warn("SelectMonitor called but KitchenMonitorSelectionData is null");
                return;
            }

            var current = KitchenMonitorSelectionData;
            // The index is checked here rather than when it is set. An index of -1 or one left
            // over from a longer list does nothing and changes no state.
            if (current.AvailableMonitors.SelectedMonitorIndex >= 0
                && current.AvailableMonitors.SelectedMonitorIndex < current.AvailableMonitors.Monitors.Length) {
                var monitorToMove = current
                    .AvailableMonitors
                    .Monitors[current.AvailableMonitors.SelectedMonitorIndex];
                // Filters by Id. If two entries share an Id, both leave the available list, but
                // only the indexed one is added to the selected list.
                var newLeft = current.AvailableMonitors.Monitors.Where(m => m.Id != monitorToMove.Id).ToArray();
                var newRight = current.SelectedMonitors.Monitors.Concat(new[] { monitorToMove }).OrderBy(x => x.Type == KitchenMonitorsType.Mfy)
                    .ThenBy(x => x.Type)
                    .ThenBy(x => x.Name)
                    .ToArray();

                // Both indexes go back to 0 after a move, so the next single move acts on the
                // first entry unless the UI sets the index again.
                KitchenMonitorSelectionData = new KitchenMonitorSelectionData()
                {
                    KitchenGuid = current.KitchenGuid,
                    AvailableMonitors = new KitchenMonitorSelectionGroup()
                    {
                        SelectedMonitorIndex = 0,
                        Monitors = newLeft
                    },
                    SelectedMonitors = new KitchenMonitorSelectionGroup()
                    {
                        SelectedMonitorIndex = 0,
                        Monitors = newRight
                    }
                };
            }
        }

        public void RemoveAllMonitors()
        {
            if (KitchenMonitorSelectionData is null) {
                logger.Warn("DeleteAllKitchenMonitorsFromSelectedList called but KitchenMonitorSelectionData is null");
                return;
            }

            var current = KitchenMonitorSelectionData;
            // The reverse of AddAllMonitors: all monitors return to the available list and the
            // selected list becomes empty.
            var monitors = current.AvailableMonitors.Monitors.Concat(current.SelectedMonitors.Monitors)
                .OrderBy(x => x.Type == KitchenMonitorsType.Mfy)
                .ThenBy(x => x.Type)
                .ThenBy(x => x.Name)
                .ToArray();

            KitchenMonitorSelectionData = new KitchenMonitorSelectionData()
            {
                KitchenGuid = current.KitchenGuid,
                AvailableMonitors = new KitchenMonitorSelectionGroup()
                {
                    SelectedMonitorIndex = 0,
                    Monitors = monitors
                },
                SelectedMonitors = new KitchenMonitorSelectionGroup()
                {
                    SelectedMonitorIndex = 0,
                    Monitors = Array.Empty<KitchenMonitor>()
                }
            };
        }

        public void RemoveSelectedMonitor()
        {
            if (KitchenMonitorSelectionData is null) {
                logger.Warn("DeleteKitchenMonitorFromSelectedList called but KitchenMonitorSelectionData is null");
                return;
            }

            var current = KitchenMonitorSelectionData;
            // Applies the same range check to the selected list; an out-of-range index makes the
            // call do nothing.
            if (KitchenMonitorSelectionData.SelectedMonitors.SelectedMonitorIndex >= 0
                && KitchenMonitorSelectionData.SelectedMonitors.SelectedMonitorIndex
                < current.SelectedMonitors.Monitors.Length) {
                var monitorToRemove = current
                    .SelectedMonitors
                    .Monitors[KitchenMonitorSelectionData.SelectedMonitors.SelectedMonitorIndex];
                // Removes by Id, the same way AddSelectedMonitor does, and puts the monitor back
                // into the available list in sorted order.
                var newRight = current.SelectedMonitors.Monitors.Where(m => m.Id != monitorToRemove.Id).ToArray();
                var newLeft = current.AvailableMonitors.Monitors.Concat(new[] { monitorToRemove })
                    .OrderBy(x => x.Type == KitchenMonitorsType.Mfy)
                    .ThenBy(x => x.Type)
                    .ThenBy(x => x.Name)
                    .ToArray();

                KitchenMonitorSelectionData = new KitchenMonitorSelectionData()
                {
                    KitchenGuid = current.KitchenGuid,
                    AvailableMonitors = new KitchenMonitorSelectionGroup()
                    {
                        SelectedMonitorIndex = 0,
                        Monitors = newLeft
                    },
                    SelectedMonitors = new KitchenMonitorSelectionGroup()
                    {
                        SelectedMonitorIndex = 0,
                        Monitors = newRight
                    }
                };
            }
        }

        public void ProcessLeftListSelection(int index)
        {
            if (KitchenMonitorSelectionData is null) {
                logger.Warn("ProcessLeftListSelection called but KitchenMonitorSelectionData is null");
                return;
            }

            // Stored without a range check; AddSelectedMonitor validates it before use.
            KitchenMonitorSelectionData.AvailableMonitors.SelectedMonitorIndex = index;
        }

        public void ProcessRightListSelection(int index)
        {
            if (KitchenMonitorSelectionData is null) {
                logger.Warn("ProcessRightListSelection called but KitchenMonitorSelectionData is null");
                return;
            }

            // Stored without a range check; RemoveSelectedMonitor validates it before use.
            KitchenMonitorSelectionData.SelectedMonitors.SelectedMonitorIndex = index;
        }

        public bool IsAnyMonitorsSelected()
        {
            if (KitchenMonitorSelectionData is null) {
                logger.Warn("IsAnyMonitorsSelected called but KitchenMonitorSelectionData is null");
                return false;
            }

            // False when the picker has not been seeded, as well as when the selected list is
            // empty.
            return KitchenMonitorSelectionData.SelectedMonitors.Monitors.Any();
        }

        public string CreateTurnOnKitchenCommand()
        {
            if (KitchenMonitorSelectionData is null) {
                logger.Warn("KitchenMonitorSelectionData is null");
                return string.Empty;
            }

            var monitors = KitchenMonitorSelectionData.SelectedMonitors.Monitors;
            // An empty string tells the caller there is nothing to send, the same as for the other
            // two early returns.
            if (monitors is null || !monitors.Any()) {
                logger.Warn("No monitors selected");
                return string.Empty;
            }

            if (KitchenMonitorSelectionData.KitchenGuid == Guid.Empty) {
                logger.Warn("KitchenGuid is empty");
                return string.Empty;
            }

            // Ids are joined with commas and no spaces, so the monitor list stays a single
            // space-separated token. Two monitors a and b give "SwitchKitchen <kitchen guid> True
            // a,b".
            var monitorIds = string.Join(",", monitors.Select(m => m.Id.ToString()));
            // bool.ToString gives "True" whatever the culture.
            var isActive = true.ToString(CultureInfo.InvariantCulture);
            const string command = "SwitchKitchen";

            return $"{command} {KitchenMonitorSelectionData.KitchenGuid:D} {isActive} {monitorIds}";
        }

        public int GetKitchenNumber(Guid kitchenId)
        {
            // 0 means no match. With kitchens null, both lifted comparisons are false, so the
            // result is 0. If both groups share an Id, 1 wins.
            var kitchenNumber = 0;

            if (kitchens?.FirstKitchen.Id == kitchenId) {
                kitchenNumber = 1;
            }
            else if (kitchens?.SecondKitchen.Id == kitchenId) {
                kitchenNumber = 2;
            }

            return kitchenNumber;
        }

        public void ProcessSwitchKitchen(SwitchTerminalResult data)
        {
            if (data == null) {
                throw new ArgumentNullException(nameof(data));
            }

            // A failed switch leaves the stored state unchanged.
            if (data.Error) {
                return;
            }

            if (kitchens is null) {
                logger.Warn("ProcessSwitchKitchen called but KitchensConfiguration is null");
                return;
            }

            // The Id and active flag both come from the result. Only the group whose Id matches is
            // replaced, and the first kitchen is checked first.
            var kitchenGroup = new KitchenGroup(data.KitchenGroupId, data.KitchenGroupIsActive);

            if (kitchens.FirstKitchen.Id == data.KitchenGroupId) {
                kitchens.FirstKitchen = kitchenGroup;
                return;
            }

            if (kitchens.SecondKitchen.Id == data.KitchenGroupId) {
                kitchens.SecondKitchen = kitchenGroup;
                return;
            }

            // Reached when neither stored group has this Id; nothing is changed.
            logger.Warn("Could not found kitchen by id: {@Id}.", data.KitchenGroupId);
        }

        public string CreateTurnOffKitchenCommand(KitchenNumber kitchenNumber)
        {
            if (kitchens is null) {
                logger.Warn("CreateTurnOffKitchenCommand called but KitchensConfiguration is null");
                return string.Empty;
            }

            // Any other enum value throws, even though the configuration is present.
            var kitchenId = kitchenNumber switch
            {
                KitchenNumber.First => kitchens.FirstKitchen.Id,
                KitchenNumber.Second => kitchens.SecondKitchen.Id,
                _ => throw new ArgumentOutOfRangeException(nameof(kitchenNumber), kitchenNumber, null)
            };
            var isActive = false.ToString(CultureInfo.InvariantCulture);
            const string command = "SwitchKitchen";

            // Unlike the turn-on command, this one has no monitor list and its flag reads "False".
            return $"{command} {kitchenId:D} {isActive}";
        }

        #endregion

        #region Private methods

        private bool IsDataHasTwoKitchen(KitchenStatusDto[] data)
        {
            // Any length of two or more passes, so the check only guards the two fixed indexes the
            // caller reads.
            if (data.Length < 2) {
                logger.Warn("New kitchen data contain less than two kitchens!");
                return false;
            }

            return true;
        }

        /// <summary>
        /// The display name is code, a space, then name; Code "K1" and Name "Grill" give "K1
        /// Grill". This name is also the last sort key in the picker lists.
        /// </summary>
        private static KitchenMonitor MapTo(KitchenTerminalDto dto)
        {
            return new KitchenMonitor()
            {
                Id = dto.Id,
                Name = dto.Code + " " + dto.Name,
                Type = dto.TerminalMode
            };
        }

        #endregion
    }
}
