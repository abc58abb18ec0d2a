// Stand-in for the cash-register host's API: the plugin's own values kept by the host under keys.
namespace Brarovo.Front.Api
{
    public partial interface IOperationService
    {
        void AddOrUpdateCustomData(string key, string data);

        /// <summary>
        /// The value under the key, or null.
        /// </summary>
        string TryGetCustomData(string key);

        /// <summary>
        /// False when there was no value under the key.
        /// </summary>
        bool TryRemoveCustomData(string key);
    }
}
