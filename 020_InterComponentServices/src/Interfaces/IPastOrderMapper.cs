/*
 * Declares conversion of past orders into order-history DTOs, for a single order or a read-only
 * collection of them.
 */
using System.Collections.Generic;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.TordeNo.Common.Dto.OrderHistory;

namespace InterComponentServices.Interfaces
{
    public interface IPastOrderMapper
    {
        PastOrderDto MapToDto(PastOrder pastOrder);

        List<PastOrderDto> MapToDto(IReadOnlyCollection<PastOrder> pastOrders);
    }
}
