// Stand-in for the cash-register host's API: why printed items are removed, and whether their stock is written off.
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Orders;

namespace Brarovo.Front.Api.Data.Orders
{
    public partial interface IRemovalType : IEntity
    {
        string Name { get; }
    }
}

namespace Brarovo.Front.Api.Editors
{
    /// <summary>
    /// How removed printed items are written off: not at all, or as the removal type says.
    /// </summary>
    public sealed class WriteoffOptions
    {
        private WriteoffOptions(IRemovalType removalType, bool writeoff)
        {
            RemovalType = removalType;
            Writeoff = writeoff;
        }

        public IRemovalType RemovalType { get; }

        public bool Writeoff { get; }

        public static WriteoffOptions WithoutWriteoff(IRemovalType removalType) => new WriteoffOptions(removalType, false);

        public static WriteoffOptions Auto(IRemovalType removalType) => new WriteoffOptions(removalType, true);
    }
}
