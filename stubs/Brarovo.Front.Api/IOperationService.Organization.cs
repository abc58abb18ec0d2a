// Stand-in for the cash-register host's API: the terminal, its points of sale, sections and cafe sessions.
using System.Collections.Generic;
using Brarovo.Front.Api.Data.Device;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Data.Organization.Sections;
using Brarovo.Front.Api.Data.Security;

namespace Brarovo.Front.Api
{
    public partial interface IOperationService
    {
        ITerminalsGroup GetHostTerminalsGroup();

        IReadOnlyList<IRestaurantSection> GetTerminalsGroupRestaurantSections(ITerminalsGroup terminalsGroup);

        IReadOnlyList<IPointOfSale> GetHostTerminalPointsOfSale();

        /// <summary>
        /// The open cafe session of the register, or null.
        /// </summary>
        ICafeSession TryGetCafeSessionByCashRegister(ICashRegisterInfo cashRegister);

        /// <summary>
        /// The cash in the drawer in the cafe session (cash payments of orders closed in it).
        /// </summary>
        decimal GetHostTerminalCafeSessionCashSum(ICafeSession cafeSession);

        /// <summary>
        /// Opens a cafe session on the terminal's register, the user being its responsible manager.
        /// </summary>
        void OpenCafeSession(ICredentials credentials);

        /// <summary>
        /// Closes the register's cafe session (Z report).
        /// </summary>
        void CloseCafeSession(ICredentials credentials);
    }
}
