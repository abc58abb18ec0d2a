using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace Brarovo.Front.Api.TordeNo.Common.Dto
{
    /// <summary>
    /// A payment of an order; Value is in kopecks.
    /// </summary>
    public class PaymentDto
    {
        public string Name { get; set; }

        public int Value { get; set; }

        public PaymentTypes Type { get; set; }

        public InternalPaymentStatus Status { get; set; }
    }
}
