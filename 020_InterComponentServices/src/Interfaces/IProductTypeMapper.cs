/*
 * Declares translation of an assortment product type into the internal product type enum.
 */
using Entities.Enums;
using Brarovo.Front.Api.Data.Assortment;

namespace InterComponentServices.Interfaces
{
    public interface IProductTypeMapper
    {
        InternalProductTypes MapToDto(ProductType productsType);
    }
}
