namespace InterComponentServices.Interfaces
{
    using System.Collections.Generic;

    using Brarovo.Front.Api.Data.Assortment;

    using InterComponentContracts.Dto.Order;


    /// <summary>
    /// Maps the group modifiers available to an item into transfer objects for other components.
    /// </summary>
    public interface IGroupModifierMapper
    {
        /// <summary>
        /// The map to dto.
        /// </summary>
        /// <param name="availableGroupModifiers">
        /// The available group modifiers.
        /// </param>
        /// <returns>
        /// The <see cref="List{T}"/>.
        /// </returns>
        List<GroupModifierDto> MapToDto(IReadOnlyList<IGroupModifier> availableGroupModifiers);
    }
}
