namespace POS.Models.Interfaces
{
    /// <summary>
    /// Верхний ингредиент
    /// </summary>
    public interface ITopIngredientControlInfo : IInfo
    {
        /// <summary>
        /// Данные заголовка
        /// </summary>
        IButtonTopControlInfo HeaderInfo { get; set; }
    }
}
