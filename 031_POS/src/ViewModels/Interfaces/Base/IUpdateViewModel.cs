using POS.Models.Interfaces;

namespace POS.ViewModels.Interfaces.Base
{
    /// <summary>
    /// Базовый класс для моделей не имеющих индификатор и обновляемых сразу всю модель
    /// </summary>
    public interface IUpdateViewModel : IViewModel
    {
        /// <summary>
        /// Refreshes the whole model from window info, with no identifier to pick a part.
        /// </summary>
        void Update(IWindowInfo window);
    }
}
