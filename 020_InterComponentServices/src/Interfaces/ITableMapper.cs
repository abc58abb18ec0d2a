/*
 * Declares conversion of restaurant tables into table DTOs, either one table or a read-only list
 * of them.
 */
using System.Collections.Generic;
using InterComponentContracts.Dto.Tables;
using Brarovo.Front.Api.Data.Organization.Sections;

namespace InterComponentServices.Interfaces
{
    public interface ITableMapper
    {
        List<TablesDto> MapToDto(IReadOnlyList<ITable> tables);
        TablesDto MapToDto(ITable x);
    }
}
