// Stand-in for the cash-register host's API: terminals, points of sale, cafe sessions, order types.
using System.Collections.Generic;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Device;
using Brarovo.Front.Api.Data.Security;

namespace Brarovo.Front.Api.Data.Organization
{
    public partial interface ITerminal : IEntity
    {
        string Name { get; }
    }

    /// <summary>
    /// The terminals that work together; one of them is the main terminal.
    /// </summary>
    public partial interface ITerminalsGroup : IEntity
    {
        string Name { get; }

        ITerminal MainTerminal { get; }
    }

    /// <summary>
    /// A point of sale of a terminal, with its fiscal register (null when it has none).
    /// </summary>
    public partial interface IPointOfSale : IEntity
    {
        ICashRegisterInfo CashRegister { get; }
    }

    /// <summary>
    /// A cafe session (shift) opened on a cash register by its responsible manager.
    /// </summary>
    public partial interface ICafeSession : IEntity
    {
        int Number { get; }

        IUser ResponsibleManager { get; }
    }

    public partial interface IOrderType : IEntity
    {
        string Name { get; }
    }
}
