// Stand-in for the cash-register host itself: the plugin's custom data.
using System.Collections.Generic;

namespace Brarovo.Front.Api
{
    public sealed partial class InMemoryHost
    {
        private readonly Dictionary<string, string> customData = new Dictionary<string, string>();

        public void AddOrUpdateCustomData(string key, string data)
        {
            lock (sync) customData[key] = data;
        }

        public string TryGetCustomData(string key)
        {
            lock (sync) return customData.TryGetValue(key, out var data) ? data : null;
        }

        public bool TryRemoveCustomData(string key)
        {
            lock (sync) return customData.Remove(key);
        }
    }
}
