namespace InterComponentServices.Interfaces
{
    using System.Collections.Generic;


    using Brarovo.Front.Api.Data.Assortment;

    using InterComponentContracts.Dto.Order;

    /// <summary>
    /// The child modifier mapper.
    /// </summary>
    public interface IChildModifierMapper
    {
        /// <summary>
        /// The map to dto.
        /// </summary>
        /// <param name="childModifiers">
        /// The child modifiers.
        /// </param>
        /// <returns>
        /// The <see cref="List{T}"/>.
        /// </returns>
        List<ChildModifierBaseDto> MapToDto(IEnumerable<IChildModifier> childModifiers);
    }
}
