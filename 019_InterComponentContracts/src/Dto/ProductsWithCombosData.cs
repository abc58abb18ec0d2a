using InterComponentContracts.Dto.Combo;
using InterComponentContracts.Dto.Order;

namespace InterComponentContracts.Dto
{
    /// <summary>
    /// Обертка для списка продуктов и комбо (и только)
    /// </summary>
    public class ProductsWithCombosData
    {
        /// <summary>
        /// Массив продуктов, которые видит официант в блюдах (и только их)
        /// </summary>
        public ProductDto[] Products { get; set; } = new ProductDto[0];

        /// <summary>
        /// Массив комбо - только для операций типа Сторно
        /// </summary>
        public ComboDto[] Combos { get; set; } = new ComboDto[0];
    }
}
