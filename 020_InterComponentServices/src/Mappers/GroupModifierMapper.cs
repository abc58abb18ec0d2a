/*
 * Turns the modifier groups available for an item into group modifier DTOs. The public list
 * overload maps each group in order through the private single-group overload. That overload
 * copies the limits and hands the group's items to the child modifier mapper for its Parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using InterComponentContracts.Dto.Order;
using InterComponentServices.Interfaces;
using Brarovo.Front.Api.Data.Assortment;

namespace InterComponentServices.Mappers
{
    public class GroupModifierMapper : IGroupModifierMapper
    {
        private readonly IChildModifierMapper childModifierMapper;

        public GroupModifierMapper(IChildModifierMapper childModifierMapper)
        {
            this.childModifierMapper = childModifierMapper ?? throw new ArgumentNullException(nameof(childModifierMapper));
        }

        public List<GroupModifierDto> MapToDto(IReadOnlyList<IGroupModifier> availableGroupModifiers)
        {
            return availableGroupModifiers.Select(groupModifier => MapToDto(groupModifier)).ToList();
        }

        private GroupModifierDto MapToDto(IGroupModifier groupModifier)
        {
            return new GroupModifierDto
            {
                Name = groupModifier.ProductGroup?.Name,
                MaximumAmount = groupModifier.MaximumAmount,
                MinimumAmount = groupModifier.MinimumAmount,
                Parts = childModifierMapper.MapToDto(groupModifier.Items)
            };
        }
    }
}
