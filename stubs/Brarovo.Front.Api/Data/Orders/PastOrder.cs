// Stand-in for the cash-register host's API: a closed order as the host's history returns it.
using System;
using System.Collections.Generic;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Device;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Data.Payments;

namespace Brarovo.Front.Api.Data.Orders
{
    public sealed partial class PastOrder
    {
        public Guid Id { get; init; }

        public int Number { get; init; }

        public DateTime CloseTime { get; init; }

        public IOrderType OrderType { get; init; }

        public ICashRegisterInfo CashRegister { get; init; }

        public IReadOnlyList<PastOrderItem> Items { get; init; }

        public IReadOnlyList<PastOrderPayment> Payments { get; init; }

        public IReadOnlyDictionary<string, string> PublicExternalData { get; init; }
    }

    public sealed partial class PastOrderItem
    {
        public IProduct Product { get; init; }

        public IProductSize ProductSize { get; init; }

        public decimal Amount { get; init; }

        public decimal SumWithDiscounts { get; init; }

        /// <summary>
        /// False for modifiers, which stand as items of their own in the history.
        /// </summary>
        public bool IsMainDish { get; init; }
    }

    public sealed class PastOrderPayment
    {
        public IPaymentType PaymentType { get; init; }

        public decimal Sum { get; init; }
    }
}
