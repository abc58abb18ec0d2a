// Stand-in for the cash-register host's API: the fields of a register status request.
namespace Brarovo.Front.Api.Data.Device.Tasks
{
    public enum CashRegisterStatusField
    {
        Status,
        ExtendedStatus,
        Error,
        SessionStatus,
        UnclosedCashShiftId
    }
}
