/*
 * Two implicit values, TurnOn as 0 and TurnOff as 1, pick the switching direction.
 */
namespace InterComponentContracts.Commands
{
    public enum CallDtRunnerCommandTypes
    {
        TurnOn,
        TurnOff
    }
}
