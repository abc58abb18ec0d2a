/*
 * Maps tables to table DTOs, with the list overload applying the single-table mapping to each
 * element.
 */
using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api.Data.Organization.Sections;
using InterComponentContracts.Dto.Tables;
using InterComponentServices.Interfaces;

namespace InterComponentServices.Mappers
{
    public class TableMapper:ITableMapper
    {
        public List<TablesDto> MapToDto(IReadOnlyList<ITable> tables)
        {
            return tables.Select(MapToDto).ToList();
        }
        public TablesDto MapToDto(ITable x)
        {
            // A section DTO is always created; a table without a section yields a null name, not a
            // null section.
            return new TablesDto
            {
                Number = x.Number,
                IsActive= x.IsActive,
                RestaurantSection=new RestaurantSectionDto
                {
                    Name=x.RestaurantSection?.Name
                }
            };
        }

    }
}
