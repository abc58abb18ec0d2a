// Stand-in for the host's remote control of kitchen bump terminals, which can't be had here: every terminal
// code the controller is given stands for one bump terminal, whose screen state is kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api.RemoteControl.Contracts;
using Brarovo.Front.Api.RemoteControl.Models;

namespace Brarovo.Front.Api.RemoteControl.Server
{
    /// <summary>
    /// Hands out the module id of the bump terminal plugin of each terminal code.
    /// </summary>
    public class ModuleIdProvider
    {
        private readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        public int GetModuleId(string terminalCode)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(terminalCode, out var id))
                    ids.Add(terminalCode, id = ids.Count + 1);
                return id;
            }
        }
    }

    public class RemoteController
    {
        /// <summary>
        /// The terminals' screens, shared by every controller as the terminals themselves are.
        /// </summary>
        private static readonly Dictionary<string, TerminalScreen> Screens = new Dictionary<string, TerminalScreen>();

        private readonly ModuleIdProvider moduleIdProvider;
        private readonly IReadOnlyList<string> terminalCodes;

        public RemoteController(ModuleIdProvider moduleIdProvider, IReadOnlyList<string> terminalCodes)
        {
            this.moduleIdProvider = moduleIdProvider ?? throw new ArgumentNullException(nameof(moduleIdProvider));
            this.terminalCodes = terminalCodes;
        }

        public IOperationResult<List<IPluginInfo>> FindAvailableTerminals()
        {
            var found = (terminalCodes ?? Array.Empty<string>())
                .Select(code => (IPluginInfo)new PluginInfo(moduleIdProvider.GetModuleId(code), code, "Bump " + code, "Brarovo.Front.Api.BumpTerminal." + code))
                .ToList();
            return new OperationResult<List<IPluginInfo>> { Status = OperationResultStatus.Success, Result = found };
        }

        public IOperationResult GetLastOrderFromHistory(IPluginInfo t) => Do(t, s => s.Orders.Insert(0, s.Served.Count > 0 ? s.PopServed() : throw new InvalidOperationException("The history is empty.")));
        public IOperationResult SwitchUhcExchange(IPluginInfo t, bool on) => Do(t, s => s.Exchange = on);
        public IOperationResult DecreaseGuestNumber(IPluginInfo t) => Do(t, s => s.GuestPlan = Math.Max(0, s.GuestPlan - 1));
        public IOperationResult IncreaseGuestNumber(IPluginInfo t) => Do(t, s => s.GuestPlan++);
        public IOperationResult ParkOrder(IPluginInfo t) => Do(t, s => s.Parked.Add(s.Take(s.Cell)));
        public IOperationResult MoveToLeftCell(IPluginInfo t) => Do(t, s => s.Cell = Math.Max(0, s.Cell - 1));
        public IOperationResult MoveToRightCell(IPluginInfo t) => Do(t, s => s.Cell = Math.Min(Math.Max(0, s.Orders.Count - 1), s.Cell + 1));
        public IOperationResult ServeCurrentCell(IPluginInfo t) => Do(t, s => s.Served.Add(s.Take(s.Cell)));
        public IOperationResult ServeAll(IPluginInfo t) => Do(t, s => { s.Served.AddRange(s.Orders); s.Orders.Clear(); });
        public IOperationResult ServeCellN(IPluginInfo t, int cell) => Do(t, s => s.Served.Add(s.Take(cell - 1)));
        public IOperationResult ServeParked(IPluginInfo t) => Do(t, s => { s.Served.AddRange(s.Parked); s.Parked.Clear(); });
        public IOperationResult ReturnFirstCell(IPluginInfo t) => Do(t, s => s.Cell = 0);
        public IOperationResult ScrollParked(IPluginInfo t) => Do(t, s => { if (s.Parked.Count > 1) { s.Parked.Add(s.Parked[0]); s.Parked.RemoveAt(0); } });
        public IOperationResult Zoom(IPluginInfo t) => Do(t, s => s.Zoomed = !s.Zoomed);
        public IOperationResult SwitchMenu(IPluginInfo t) => Do(t, s => s.MenuShown = !s.MenuShown);
        public IOperationResult TouchscreenOff(IPluginInfo t) => Do(t, s => s.TouchOn = false);
        public IOperationResult TouchscreenOn(IPluginInfo t) => Do(t, s => s.TouchOn = true);
        public IOperationResult TerminalOff(IPluginInfo t) => Do(t, s => s.On = false);
        public IOperationResult TerminalOn(IPluginInfo t) => Do(t, s => s.On = true, evenWhenOff: true);

        public IOperationResult<string> GetTerminalLoadingStatus(IPluginInfo t, int timeoutSeconds)
        {
            string status = null;
            // The terminal answers its loading steps as JSON (StepName, StepText, StepColor, Message), as 001 and 036 read them.
            var result = Do(t, s => status = System.Text.Json.JsonSerializer.Serialize(new[]
            {
                new { StepName = "Заказы", StepText = s.Orders.Count.ToString(), StepColor = "Green", Message = Array.Empty<string>() },
                new { StepName = "Парковка", StepText = s.Parked.Count.ToString(), StepColor = "Green", Message = Array.Empty<string>() },
                new { StepName = "Выдано", StepText = s.Served.Count.ToString(), StepColor = "Green", Message = Array.Empty<string>() },
                new { StepName = "План", StepText = s.GuestPlan.ToString(), StepColor = "Green", Message = Array.Empty<string>() },
            }));
            return new OperationResult<string> { Status = result.Status, ErrorMessage = result.ErrorMessage, Exception = result.Exception, Result = status };
        }

        /// <summary>
        /// Puts an order on a terminal's screen, as the kitchen does when it sends one there.
        /// </summary>
        public static void ShowOrder(string terminalCode, string order)
        {
            lock (Screens)
                Screen(terminalCode).Orders.Add(order);
        }

        private static TerminalScreen Screen(string code)
        {
            if (!Screens.TryGetValue(code, out var screen))
                Screens.Add(code, screen = new TerminalScreen());
            return screen;
        }

        private static IOperationResult<object> Do(IPluginInfo terminal, Action<TerminalScreen> action, bool evenWhenOff = false)
        {
            if (terminal == null)
                return new OperationResult<object> { Status = OperationResultStatus.Error, ErrorMessage = "No terminal is chosen." };
            lock (Screens)
            {
                var screen = Screen(terminal.TerminalCode);
                if (!screen.On && !evenWhenOff)
                    return new OperationResult<object> { Status = OperationResultStatus.Error, ErrorMessage = $"Terminal {terminal.TerminalCode} is off." };
                try
                {
                    action(screen);
                    return new OperationResult<object> { Status = OperationResultStatus.Success };
                }
                catch (Exception ex) when (ex is InvalidOperationException || ex is ArgumentOutOfRangeException)
                {
                    return new OperationResult<object> { Status = OperationResultStatus.Error, ErrorMessage = ex.Message, Exception = ex };
                }
            }
        }

        private sealed record PluginInfo(int ModuleId, string TerminalCode, string TerminalName, string RegisteredExternalOperation) : IPluginInfo;

        private sealed class TerminalScreen
        {
            public readonly List<string> Orders = new List<string>();
            public readonly List<string> Parked = new List<string>();
            public readonly List<string> Served = new List<string>();
            public int Cell;
            public int GuestPlan;
            public bool On = true;
            public bool TouchOn = true;
            public bool Zoomed;
            public bool MenuShown;
            public bool Exchange;

            public string Take(int cell)
            {
                if (cell < 0 || cell >= Orders.Count)
                    throw new InvalidOperationException($"Cell {cell + 1} is empty.");
                var order = Orders[cell];
                Orders.RemoveAt(cell);
                Cell = Math.Min(Cell, Math.Max(0, Orders.Count - 1));
                return order;
            }

            public string PopServed()
            {
                var order = Served[Served.Count - 1];
                Served.RemoveAt(Served.Count - 1);
                return order;
            }
        }
    }
}
