using Entities.Enums;
using InterComponentServices.Interfaces;
using Brarovo.Front.Api.Data.Assortment;

namespace InterComponentServices.Mappers
{
    public class ProductTypeMapper : IProductTypeMapper
    {
        /// <summary>
        /// Only Lab and Material have their own types; every other product type, including new
        /// ones, becomes Service.
        /// </summary>
        public InternalProductTypes MapToDto(ProductType productsType)
        {
            switch (productsType)
            {
                case ProductType.Lab:
                    return InternalProductTypes.Dish;
                case ProductType.Material:
                    return InternalProductTypes.Resource;
                default:
                    return InternalProductTypes.Service;
            }
        }
    }
}
