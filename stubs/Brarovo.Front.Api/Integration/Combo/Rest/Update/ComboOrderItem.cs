// Stand-in for the combo server's client shipped with the cash-register host's API: an order line sent for pricing.
using System;

namespace Brarovo.Front.Api.Integration.Combo.Rest.Update
{
    public sealed class ComboOrderItem
    {
        public Guid Id { get; set; }

        /// <summary>
        /// The product line a modifier belongs to.
        /// </summary>
        public Guid? ParentId { get; set; }

        /// <summary>
        /// 0: product, 2: modifier.
        /// </summary>
        public int ItemType { get; set; }

        public string ProductCode { get; set; }

        public string ProductName { get; set; }

        public string ProductCategory { get; set; }

        public string Size { get; set; }

        public int Amount { get; set; }

        public decimal Sum { get; set; }

        public decimal SumAfterDiscount { get; set; }

        public decimal SumAfterAllDiscounts { get; set; }
    }
}
