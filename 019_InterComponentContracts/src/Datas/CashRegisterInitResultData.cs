/*
 * Reuses the base init-success flag and Copy unchanged, adding no fields.
 */
namespace InterComponentContracts.Datas
{
    public class CashRegisterInitResultData : ComponentInitResultData
    {
    }
}
