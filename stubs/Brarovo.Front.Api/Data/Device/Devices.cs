// Stand-in for the cash-register host's API: the fiscal register and printers of the terminal.
using Brarovo.Front.Api.Data.Common;

namespace Brarovo.Front.Api.Data.Device
{
    public partial interface ICashRegisterInfo : IEntity
    {
        string FriendlyName { get; }

        int Number { get; }

        bool IsOfdSupported { get; }
    }

    public partial interface IPrintingDeviceInfo : IEntity
    {
        string FriendlyName { get; }
    }
}
