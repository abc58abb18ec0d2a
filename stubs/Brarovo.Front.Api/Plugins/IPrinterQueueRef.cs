// Stand-in for the cash-register host's API: the host's report printer queue, as handed to plugins.
using Brarovo.Front.Api.Data.Common;

namespace Brarovo.Front.Api.Plugins
{
    public partial interface IPrinterQueueRef : IEntity
    {
        string Name { get; }
    }
}
