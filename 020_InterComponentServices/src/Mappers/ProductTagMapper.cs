/*
 * Copies product tags into property DTOs, taking the tag group's name as the Id and the tag value
 * as the Value.
 */
using System.Collections.Generic;
using System.Linq;
using InterComponentContracts.Dto.Order;
using InterComponentServices.Interfaces;
using Brarovo.Front.Api.Data.Assortment;

namespace InterComponentServices.Mappers
{
    public class ProductTagMapper : IProductTagMapper
    {
        public PropertyDto MapToDto(IProductTag productTag)
        {
            return new PropertyDto
            {
                Id = productTag?.Group?.Name,
                Value = productTag?.Value
            };
        }

        public List<PropertyDto> MapToDto(IReadOnlyList<IProductTag> productTags)
        {
            return productTags.Select(ax => MapToDto(ax)).ToList();
        }
    }
}
