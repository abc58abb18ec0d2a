/*
 * Copies a payment's type, value, status and name from a PaymentDto; PastOrderInfo builds these
 * for each payment of a past order.
 */
using POS.Models.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.Dto;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace POS.Models.ControlInfos
{
    /// <inheritdoc cref="IPastOrderPaymentInfo"/>
    public class PastOrderPaymentInfo : IPastOrderPaymentInfo
    {
        public PaymentTypes Type { get; set; }
        public int Value { get; set; }
        public InternalPaymentStatus Status { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Leaves Name null, Value zero and both enums at their zero value.
        /// </summary>
        public PastOrderPaymentInfo()
        {
        }

        /// <summary>
        /// paymentDto must not be null; Value stays an int exactly as in the DTO, and Name is kept
        /// as given.
        /// </summary>
        public PastOrderPaymentInfo( PaymentDto paymentDto )
        {
            Type = paymentDto.Type;
            Value = paymentDto.Value;
            Status = paymentDto.Status;
            Name = paymentDto.Name;
        }
    }
}
