// Stand-in for the cash-register host's API: the interface of a plugin that the host loads.
using System;

namespace Brarovo.Front.Api
{
    /// <summary>
    /// The host creates the plugin class with its parameterless constructor, once PluginContext is
    /// set, and disposes it when the plugin is unloaded.
    /// </summary>
    public interface IFrontPlugin : IDisposable
    {
    }
}
