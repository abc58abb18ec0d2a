namespace InterComponentContracts.Dto
{
    /// <summary>
    /// Данные о продукте, для возвращения наверх
    /// </summary>
    public class GetProductInfoCommandResult
    {
        /// <summary>
        /// Описание продукта
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Изображение для товара
        /// </summary>
        public byte[] Image { get; set; }
    }
}
