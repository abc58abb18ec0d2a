/*
 * Inherits the init-success flag and Copy, declaring no members itself.
 */
namespace InterComponentContracts.Datas
{
    public class MainTerminalComponentWaitResultData : ComponentInitResultData
    {

    }
}
