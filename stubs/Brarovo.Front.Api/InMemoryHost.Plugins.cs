// Stand-in for the cash-register host itself: the other plugins it runs and the operations they publish.
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.Host;
using Brarovo.Front.Api.Host.Plugins;

namespace Brarovo.Front.Api
{
    public sealed partial class InMemoryHost
    {
        private AlfabankSbpPlugin sbpPlugin;
        private readonly Dictionary<(string Plugin, string Operation), Func<object, object>> operations = new Dictionary<(string, string), Func<object, object>>();

        public TResponse CallExternalOperation<TRequest, TResponse>(int moduleId, string pluginName, string operationName, TRequest request, ITerminal terminal = null)
        {
            if (terminal != null && Data.TerminalsGroup.Terminals.All(t => t.Id != terminal.Id))
                throw new ExternalOperationFailedException($"Terminal {terminal.Name} is not in the group.");
            var plugin = Data.Plugins.FirstOrDefault(p => p.Name == pluginName && p.ModuleId == moduleId)
                         ?? throw new ExternalOperationFailedException($"Plugin {pluginName} (module {moduleId}) is not running.");
            Func<object, object> operation;
            lock (sync)
                if (!operations.TryGetValue((plugin.Name, operationName), out operation))
                    throw new ExternalOperationFailedException($"Plugin {pluginName} has no operation {operationName}.");
            return (TResponse)operation(request);
        }

        /// <summary>
        /// Called by a plugin the host runs to publish one of its operations.
        /// </summary>
        public void PublishOperation<TRequest, TResponse>(string pluginName, string operationName, Func<TRequest, TResponse> operation)
        {
            lock (sync) operations[(pluginName, operationName)] = request => operation((TRequest)request);
        }

        private void StartPlugins()
        {
            foreach (var plugin in Data.Plugins)
            {
                switch (plugin.Name)
                {
                    case KdsBalancerPlugin.Name:
                        kdsBalancer = new KdsBalancerPlugin(this, HostData.Read<KdsBalancerPlugin.State>(plugin.Data));
                        break;
                    case TimeRecorderPlugin.Name:
                        new TimeRecorderPlugin(this);
                        break;
                    case SberbankPlugin.Name:
                        new SberbankPlugin(this);
                        break;
                    case AlfabankSbpPlugin.Name:
                        sbpPlugin = new AlfabankSbpPlugin(this, HostData.Read<AlfabankSbpPlugin.Options>(plugin.Data));
                        break;
                    case AdvPlugin.Name:
                        new AdvPlugin(this, HostData.Read<AdvPlugin.Options>(plugin.Data));
                        break;
                }
            }
        }
    }
}
