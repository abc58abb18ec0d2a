/*
 * Nine view commands numbered implicitly from 0; adding a member in the middle renumbers every
 * member after it.
 */
namespace InterComponentContracts
{
    public enum ViewCommands
    {
        SetOrderOriginTo,
        NonFiscalPaymentConfirmed,
        AddTender, 
        AddTenderCard,
        AddTenderSbp,
        PrintFiscalReceipt,
        AddWriteOffTender,
        AddEmployeeTender,
        KitchenMonitorsConfigurationConfirmed
    }
}
