/*
 * Reuses the inherited init-success flag and Copy without additions.
 */
namespace InterComponentContracts.Datas
{
    public class KdsBalancerWaitResultData : ComponentInitResultData
    {
    }
}
