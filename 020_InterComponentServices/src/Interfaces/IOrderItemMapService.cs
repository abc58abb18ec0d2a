/*
 * Declares creation of item DTOs from order product items, either for a single item or for a
 * read-only list.
 */
using System.Collections.Generic;
using Brarovo.Front.Api.Data.Orders;
using InterComponentContracts.Dto.Order;

namespace InterComponentServices.Interfaces
{
    public interface IOrderItemMapService
    {
        ItemDto Create(IOrderProductItem productItem);
        List<ItemDto> Create(IReadOnlyList<IOrderProductItem> productItems);
    }
}
