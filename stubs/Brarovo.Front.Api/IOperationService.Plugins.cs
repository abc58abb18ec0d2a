// Stand-in for the cash-register host's API: calls to the operations other plugins of the host publish.
using Brarovo.Front.Api.Data.Organization;

namespace Brarovo.Front.Api
{
    public partial interface IOperationService
    {
        /// <summary>
        /// Calls the operation of the plugin installed under the module id, on the terminal given
        /// (null: this terminal). Throws when no such plugin or operation is there.
        /// </summary>
        TResponse CallExternalOperation<TRequest, TResponse>(int moduleId, string pluginName, string operationName, TRequest request, ITerminal terminal = null);
    }
}
