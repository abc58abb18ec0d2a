// Stand-in for the cash-register host's API: references to a delivery order and a guest created in an edit session.
namespace Brarovo.Front.Api.Editors.Stubs
{
    public partial interface INewDeliveryOrderStub : INewOrderStub
    {
    }

    public partial interface INewOrderGuestItemStub : IOrderGuestItemStub
    {
    }
}
