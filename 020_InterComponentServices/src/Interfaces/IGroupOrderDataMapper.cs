/*
 * Declares a mapper that builds a group order DTO from only a group order identifier.
 */
using System;
using InterComponentContracts.Dto.Order;

namespace InterComponentServices.Interfaces
{
    public interface IGroupOrderDataMapper
    {
        GroupOrderDto MapToDto(Guid groupOrderId);
    }
}
