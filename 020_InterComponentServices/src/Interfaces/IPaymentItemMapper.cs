/*
 * Declares conversion into payment DTO lists from two sources: current payment items and the
 * payments recorded on past orders.
 */
using System.Collections.Generic;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.TordeNo.Common.Dto;

namespace InterComponentServices.Interfaces
{
    public interface IPaymentItemMapper
    {
        List<PaymentDto> MapToDto(IReadOnlyList<IPaymentItem> paymentItems);
        List<PaymentDto> MapToDto(IReadOnlyList<PastOrderPayment> paymentItems);
    }
}
