/*
 * A plugin command with one flag, AsManager, set once in the constructor.
 */
namespace InterComponentContracts.Commands
{
    public class StopEditSession : Interfaces.IPluginCommand
    {
        public bool AsManager { get; }
        
        public StopEditSession(bool asManager)
        {
            AsManager = asManager;
        }
    }
}
