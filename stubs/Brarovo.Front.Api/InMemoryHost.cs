// Stand-in for the cash-register host itself: an in-memory host that keeps what the plugin's calls change.
namespace Brarovo.Front.Api
{
    /// <summary>
    /// The host's side of the plugin API, kept in memory.
    /// </summary>
    public sealed partial class InMemoryHost : IOperationService, INotificationService
    {
        /// <summary>
        /// Sets PluginContext to this host, as the host does before it creates a plugin.
        /// </summary>
        public void Attach(ILog log)
        {
            PluginContext.Initialize(this, this, log);
        }
    }
}
