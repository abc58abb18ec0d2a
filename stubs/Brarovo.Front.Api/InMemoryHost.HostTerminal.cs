// Stand-in for the cash-register host's API and the host itself: the terminal the host runs on and its settings.
using System.Linq;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Exceptions;

namespace Brarovo.Front.Api
{
    public partial interface IOperationService
    {
        ITerminal GetHostTerminal();

        ITerminalSettings GetHostTerminalSettings();
    }

    public sealed partial class InMemoryHost
    {
        public ITerminal GetHostTerminal() =>
            Data.TerminalsGroup?.Terminals.FirstOrDefault(t => t.Id == Data.HostTerminal)
            ?? throw new ExternalOperationFailedException("The host terminal is not in its terminals group.");

        public ITerminalSettings GetHostTerminalSettings() =>
            new TerminalSettings(GetHostTerminal().Id == Data.TerminalsGroup.MainTerminalId);

        private sealed record TerminalSettings(bool IsMainTerminal) : ITerminalSettings;
    }
}

namespace Brarovo.Front.Api.Data.Organization
{
    public interface ITerminalSettings
    {
        bool IsMainTerminal { get; }
    }
}
