// Stand-in for the cash-register host's API: the state of the fiscal register's session.
namespace Brarovo.Front.Api.Data.Device.Common.Enums
{
    public enum CashRegisterSessionStatus
    {
        Closed = 0,
        Opened = 1,
        /// <summary>
        /// Open longer than the fiscal rules allow (24 hours).
        /// </summary>
        Exceeded = 2
    }
}
