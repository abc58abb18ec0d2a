// Stand-in for the cash-register host: this terminal, its settings and restaurant sections, its cafe sessions.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Data.Organization.Sections;

namespace Brarovo.Front.Api
{
    public partial interface IOperationService
    {
        ITerminal GetHostTerminal();

        ITerminalSettings GetHostTerminalSettings();

        IReadOnlyList<IRestaurantSection> GetHostTerminalRestaurantSections();

        bool IsAllCafeSessionsOpen();
    }

    public sealed partial class InMemoryHost
    {
        public ITerminal GetHostTerminal() => Data.TerminalsGroup.Terminals.Single(t => t.Id == Data.HostTerminal);

        public ITerminalSettings GetHostTerminalSettings() =>
            new Host.TerminalSettings { IsMainTerminal = Data.TerminalsGroup.MainTerminalId == Data.HostTerminal };

        /// <summary>
        /// The sections of the terminal's group; the data file keeps that one group.
        /// </summary>
        public IReadOnlyList<IRestaurantSection> GetHostTerminalRestaurantSections()
        {
            foreach (var section in Data.RestaurantSections)
                section.TerminalsGroup = Data.TerminalsGroup;
            return Data.RestaurantSections;
        }

        /// <summary>
        /// The terminal has one cash register, so all its cafe sessions are open when that one is.
        /// </summary>
        public bool IsAllCafeSessionsOpen()
        {
            lock (sync) return cafeSession != null;
        }
    }
}

namespace Brarovo.Front.Api.Data.Organization
{
    public partial interface ITerminalSettings
    {
        bool IsMainTerminal { get; }
    }
}

namespace Brarovo.Front.Api.Data.Organization.Sections
{
    public partial interface IRestaurantSection
    {
        bool FiscalChequeBeforePaymentEnabled { get; }

        ITerminalsGroup TerminalsGroup { get; }
    }
}

namespace Brarovo.Front.Api.Host
{
    public sealed partial class TerminalSettings : ITerminalSettings
    {
        public bool IsMainTerminal { get; init; }
    }

    public sealed partial class RestaurantSection
    {
        public bool FiscalChequeBeforePaymentEnabled { get; set; }

        [JsonIgnore] public ITerminalsGroup TerminalsGroup { get; internal set; }
    }
}
