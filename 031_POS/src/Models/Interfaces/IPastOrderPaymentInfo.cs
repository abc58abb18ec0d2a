/*
 * Holds one payment of a past order: its type, internal status, display name and integer value.
 */
using System;

namespace POS.Models.Interfaces
{
    public interface IPastOrderPaymentInfo
    {
        Brarovo.Front.Api.TordeNo.Common.Enums.PaymentTypes Type { get; set; }
        int Value { get; set; }
        Brarovo.Front.Api.TordeNo.Common.Enums.InternalPaymentStatus Status { get; set; }
        string Name { get; set; }
    }
}
