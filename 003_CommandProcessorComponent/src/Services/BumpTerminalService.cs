/*
 * Sends remote-control commands to one selected bump terminal through a RemoteController. The
 * calls must come in order. FindAvailableTerminals rebuilds the controller from the enabled KDS
 * balancer terminal codes and caches the scanned terminals. SetActiveTerminalByName then picks one
 * of the cached terminals. After that, each command method acts on the active terminal and reduces
 * the controller's result to a bool through ReturnIsSuccess, which also logs failures.
 * ResetTerminal clears only the selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using InterComponentContracts.Dto;
using Integration.KdsBalancerPlugin;
using NLog;
using Brarovo.Front.Api.RemoteControl.Contracts;
using Brarovo.Front.Api.RemoteControl.Models;
using Brarovo.Front.Api.RemoteControl.Server;

namespace CommandProcessorComponent.Services
{
    /// <summary>
    /// Remote control of bump terminals
    /// </summary>
    public class BumpTerminalService
    {
        /// <summary>
        /// Passed only to the loading-status query, in seconds.
        /// </summary>
        private const int LoadStatusTimeoutSeconds = 30;
        private readonly KdsBalancerService kdsBalancerService;
        private readonly ILogger log;
        /// <summary>
        /// Stays null until SetActiveTerminalByName succeeds and after ResetTerminal. Command
        /// methods pass it to the controller as it is, without checking it.
        /// </summary>
        private IPluginInfo activeTerminal;
        /// <summary>
        /// Replaced on every scan, so commands go through the controller built from the latest
        /// terminal code list.
        /// </summary>
        private RemoteController controller;
        /// <summary>
        /// Stays null until the first scan. While it is null, SetActiveTerminalByName returns
        /// false.
        /// </summary>
        private List<IPluginInfo> scannedTerminals;

        public BumpTerminalService(ILogger log, KdsBalancerService kdsBalancerService)
        {
            this.log = log ?? throw new ArgumentNullException(nameof(log));
            this.kdsBalancerService = kdsBalancerService ?? throw new ArgumentNullException(nameof(kdsBalancerService));
            // Created with no code list so that the command methods have a controller to call
            // before any scan.
            controller = new RemoteController(new ModuleIdProvider(), null);
            activeTerminal = null;
            scannedTerminals = null;
        }

        public BumpTerminalDto[] FindAvailableTerminals()
        {
            // Keeps only enabled terminals and removes duplicate codes before handing them to the
            // controller.
            var availableTerminals = kdsBalancerService.GetTerminals()
                .Where(t => t.Enabled)
                .Select(t => t.Code)
                .Distinct()
                .ToList();

            controller = new RemoteController(new ModuleIdProvider(), availableTerminals);
            var findResult = controller.FindAvailableTerminals();
            // Replaces the previous scan result. The active terminal is not cleared here, so it
            // can still point to a terminal missing from the new scan.
            scannedTerminals = findResult.Result;

            // RegisteredExternalOperation is the value that callers later pass to
            // SetActiveTerminalByName.
            return scannedTerminals.Select(x => new BumpTerminalDto
                {
                    Id = x.ModuleId,
                    Code = x.TerminalCode,
                    Name = x.TerminalName,
                    RegisteredExternalOperation = x.RegisteredExternalOperation
                })
                .ToArray();
        }

        /// <summary>
        /// Matches on RegisteredExternalOperation with exact string equality, and the first match
        /// wins. On no match, or before any scan, it returns false and leaves the current active
        /// terminal unchanged.
        /// </summary>
        public bool SetActiveTerminalByName(string registeredExternalOperation)
        {
            var terminal = scannedTerminals?.FirstOrDefault(x => x.RegisteredExternalOperation == registeredExternalOperation);
            if (terminal == null)
            {
                return false;
            }

            activeTerminal = terminal;
            return true;
        }

        public bool CallLastOrder()
        {
            return ReturnIsSuccess(controller.GetLastOrderFromHistory(activeTerminal));
        }

        public bool Exchange()
        {
            return ReturnIsSuccess(controller.SwitchUhcExchange(activeTerminal, true));
        }

        public bool DecreasePlan()
        {
            return ReturnIsSuccess(controller.DecreaseGuestNumber(activeTerminal));
        }

        public bool IncreasePlan()
        {
            return ReturnIsSuccess(controller.IncreaseGuestNumber(activeTerminal));
        }

        public bool ParkOrder()
        {
            return ReturnIsSuccess(controller.ParkOrder(activeTerminal));
        }

        public bool PreviousCell()
        {
            return ReturnIsSuccess(controller.MoveToLeftCell(activeTerminal));
        }

        public bool NextCell()
        {
            return ReturnIsSuccess(controller.MoveToRightCell(activeTerminal));
        }

        public bool BumpCurrent()
        {
            return ReturnIsSuccess(controller.ServeCurrentCell(activeTerminal));
        }

        public bool BumpAll()
        {
            return ReturnIsSuccess(controller.ServeAll(activeTerminal));
        }

        public bool BumpCell(int cell)
        {
            // The cell number is forwarded with no range check.
            return ReturnIsSuccess(controller.ServeCellN(activeTerminal, cell));
        }

        public bool BumpParked()
        {
            return ReturnIsSuccess(controller.ServeParked(activeTerminal));
        }

        public bool ReturnFirst()
        {
            return ReturnIsSuccess(controller.ReturnFirstCell(activeTerminal));
        }

        public bool RotationParked()
        {
            return ReturnIsSuccess(controller.ScrollParked(activeTerminal));
        }

        public bool ScaleZoom()
        {
            return ReturnIsSuccess(controller.Zoom(activeTerminal));
        }

        public bool SwitchMenu()
        {
            return ReturnIsSuccess(controller.SwitchMenu(activeTerminal));
        }

        public bool TouchOff()
        {
            return ReturnIsSuccess(controller.TouchscreenOff(activeTerminal));
        }

        public bool TouchOn()
        {
            return ReturnIsSuccess(controller.TouchscreenOn(activeTerminal));
        }

        public bool TurnOff()
        {
            return ReturnIsSuccess(controller.TerminalOff(activeTerminal));
        }

        public bool TurnOn()
        {
            return ReturnIsSuccess(controller.TerminalOn(activeTerminal));
        }

        /// <summary>
        /// Reset terminal
        /// </summary>
        public void ResetTerminal()
        {
            // The scanned list and the controller are kept, so a terminal can be selected again
            // without a new scan.
            activeTerminal = null;
        }

        public string GetLoadStatus()
        {
            // The controller is given up to LoadStatusTimeoutSeconds (30) to report. A failed
            // result gives null.
            return TryGetLoadingStatus(controller.GetTerminalLoadingStatus(activeTerminal, LoadStatusTimeoutSeconds));
        }

        private string TryGetLoadingStatus(IOperationResult<string> loadResult)
        {
            // A failure and a successful null result both come back as null.
            return ReturnIsSuccess(loadResult) ? loadResult.Result : null;
        }

        /// <summary>
        /// A null result counts as failure and logs nothing. Otherwise the error message and the
        /// exception are each logged when present, so one failure can produce two log entries.
        /// </summary>
        private bool ReturnIsSuccess(IOperationResult res)
        {
            if (res?.Status == OperationResultStatus.Success)
            {
                return true;
            }

            if (res?.ErrorMessage != null)
            {
                log.Error(res.ErrorMessage);
            }

            if (res?.Exception != null)
            {
                log.Error(res.Exception);
            }

            return false;
        }
    }
}
