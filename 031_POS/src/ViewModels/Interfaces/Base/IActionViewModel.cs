using FrontLightning.Common.Enums;

namespace POS.ViewModels.Interfaces.Base
{
    /// <summary>
    /// Базовый интерфейс кнопок с командами
    /// </summary>
    public interface IActionViewModel : IViewModel
    {
        /// <summary>
        /// Command string that is passed along when Action runs.
        /// </summary>
        string Command { get; set; }

        InputType ActionType { get; set; }

        void Action();
    }
}
