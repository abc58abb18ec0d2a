// Stand-in for the cash-register host's API: payment types.
using Brarovo.Front.Api.Data.Common;

namespace Brarovo.Front.Api.Data.Payments
{
    public enum PaymentTypeKind
    {
        Cash,
        Card,
        Writeoff,
        External
    }

    public partial interface IPaymentType : IEntity
    {
        string Name { get; }

        PaymentTypeKind Kind { get; }
    }
}
