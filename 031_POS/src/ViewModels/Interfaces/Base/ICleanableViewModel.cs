namespace POS.ViewModels.Interfaces.Base
{
    /// <summary>
    /// Базовый интерфейс очищаемых моделей
    /// </summary>
    public interface ICleanableViewModel
    {
        /// <summary>
        /// Метод полной очистки объекта
        /// </summary>
        void ClearContent();
    }
}
