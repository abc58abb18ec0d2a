// Stand-in for the cash-register host's API: the host's dialogs, handed to plugin hooks.
namespace Brarovo.Front.Api.UI
{
    public partial interface IViewManager
    {
    }
}
