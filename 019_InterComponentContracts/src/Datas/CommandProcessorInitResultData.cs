/*
 * Inherits the init-success flag and its Copy without adding anything.
 */
namespace InterComponentContracts.Datas
{
    public class CommandProcessorInitResultData : ComponentInitResultData
    {
    }
}
