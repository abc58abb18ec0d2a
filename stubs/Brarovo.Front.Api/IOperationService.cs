// Stand-in for the cash-register host's API: the operations a plugin calls on the host.
namespace Brarovo.Front.Api
{
    public partial interface IOperationService
    {
    }
}
