// Stand-in for the cash-register host's API: what a modifier offered with a product and one fixed on an order item share.
namespace Brarovo.Front.Api.Data.Assortment
{
    public partial interface IChildModifierBase
    {
        IProduct Product { get; }

        int MaximumAmount { get; }
    }

    public partial interface IChildModifier : IChildModifierBase
    {
    }

    public partial interface IFixedChildModifier : IChildModifierBase
    {
    }
}
