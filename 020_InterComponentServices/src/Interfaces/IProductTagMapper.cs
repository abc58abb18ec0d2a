/*
 * Declares conversion of product tags into property DTOs, either one tag or a whole read-only list
 * of them.
 */
using System.Collections.Generic;
using Brarovo.Front.Api.Data.Assortment;
using InterComponentContracts.Dto.Order;

namespace InterComponentServices.Interfaces
{
    public interface IProductTagMapper
    {
        PropertyDto MapToDto(IProductTag productTag);
        
        List<PropertyDto> MapToDto(IReadOnlyList<IProductTag> productTags);
    }
}
