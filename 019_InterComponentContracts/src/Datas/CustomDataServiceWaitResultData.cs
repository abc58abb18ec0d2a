/*
 * Inherits the base init-success flag and Copy, declaring nothing of its own.
 */
namespace InterComponentContracts.Datas
{
    public class CustomDataServiceWaitResultData : ComponentInitResultData
    {
    }
}
