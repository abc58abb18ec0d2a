using Entities.Enums;
using InterComponentServices.Interfaces;
using Brarovo.Front.Api.Data.Assortment;

namespace InterComponentServices.Mappers
{
    public class ProductTypeMapper : IProductTypeMapper
    {
        /// <summary>
        /// Dishes and modifiers have their own types; every other product type, including new
        /// ones, becomes None.
        /// </summary>
        public InternalProductTypes MapToDto(ProductType productsType)
        {
            switch (productsType)
            {
                case ProductType.Dish:
                    return InternalProductTypes.Dish;
                case ProductType.Modifier:
                    return InternalProductTypes.Modifier;
                default:
                    return InternalProductTypes.None;
            }
        }
    }
}
