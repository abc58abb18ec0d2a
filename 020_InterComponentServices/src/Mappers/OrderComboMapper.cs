/*
 * Copies order combos into combo DTOs, one DTO per combo, in list order.
 */
using System.Collections.Generic;
using System.Linq;
using InterComponentContracts.Dto.Combo;
using InterComponentServices.Interfaces;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Orders;

namespace InterComponentServices.Mappers
{
    public class OrderComboMapper : IOrderComboMapper
    {
        public OrderComboDto MapToDto(IOrderCombo orderCombo)
        {
            return new OrderComboDto
            {
                Id = orderCombo.Id,
                Amount = orderCombo.Amount,
                Name = orderCombo.Name,
                OrderRootItemsByGroups =
                    orderCombo.OrderRootItemsByGroups
                        .Select(pair => (pair.Key.GroupId.ToString("D"), pair.Value.ToString("D")))
                        .ToList(),
                Price = (int) (orderCombo.Price * 100),
                ProgramId = orderCombo.ProgramId,
                SourceActionId = orderCombo.SourceActionId,
                Size = orderCombo.Size?.Name ?? string.Empty
            };
        }

        public List<OrderComboDto> MapToDto(IReadOnlyList<IOrderCombo> combosList)
        {
            var dtos = new List<OrderComboDto>();

            dtos.AddRange(combosList.Select(MapToDto));

            return dtos;
        }
    }
}
