namespace InterComponentContracts.Interfaces
{
    /// <summary>
    /// Marks a command that the command processor carries out on the host.
    /// </summary>
    public interface IPluginCommand
    {
    }
}
