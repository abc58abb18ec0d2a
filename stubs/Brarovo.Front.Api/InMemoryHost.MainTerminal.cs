// Stand-in for the cash-register host's API: the link between this terminal and its group's main terminal.
namespace Brarovo.Front.Api
{
    public partial interface IOperationService
    {
        bool IsConnectedToMainTerminal();
    }

    public sealed partial class InMemoryHost
    {
        /// <summary>
        /// The link to the main terminal; the host (or a test) cuts it and brings it back.
        /// </summary>
        public bool MainTerminalConnected { get; set; } = true;

        public bool IsConnectedToMainTerminal() => MainTerminalConnected;
    }
}
