/*
 * Eight notification kinds with implicit values, OrderChanged as 0 through
 * DtRunnerRebalancingCompleted as 7; inserting a member renumbers those after it.
 */
namespace InterComponentContracts.Enums
{
    public enum NotificationNames
    {
        OrderChanged,
        CashRegisterSessionStatusChanged,
        OrdersCountChanged,
        MsrCardDataWasRead,
        StopListProductsRemainingAmountsChanged,
        ProductChanged,
        ConfigUpdate,
        DtRunnerRebalancingCompleted
    }
}
