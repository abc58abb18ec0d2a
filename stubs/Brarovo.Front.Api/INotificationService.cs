// Stand-in for the cash-register host's API: the notifications the host raises to a plugin.
namespace Brarovo.Front.Api
{
    public partial interface INotificationService
    {
    }
}
