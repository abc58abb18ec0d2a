// Stand-in for the cash-register host: the terminal's restaurant sections and its cafe sessions.
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Data.Organization.Sections;

namespace Brarovo.Front.Api
{
    public partial interface IOperationService
    {
        IReadOnlyList<IRestaurantSection> GetHostTerminalRestaurantSections();

        bool IsAllCafeSessionsOpen();
    }

    public sealed partial class InMemoryHost
    {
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
    public sealed partial class RestaurantSection
    {
        public bool FiscalChequeBeforePaymentEnabled { get; set; }

        [JsonIgnore] public ITerminalsGroup TerminalsGroup { get; internal set; }
    }
}
