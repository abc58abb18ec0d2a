namespace POS.ViewModels.Interfaces.Base
{
    /// <summary>
    /// Общий тип моделей представления UI.
    /// </summary>
    public interface IViewModel
    {
    }
}
