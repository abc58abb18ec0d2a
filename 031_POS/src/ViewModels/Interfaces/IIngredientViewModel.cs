/*
 * One ingredient row: minus, plus and icon buttons, a title, the cost as a string and a ShowLine
 * flag, refreshed by ManualUpdate from its info and window.
 */
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface IIngredientViewModel : IViewModel, IVisibleViewModel, ICleanableViewModel
    {
        IButtonContentViewModel MinusButton { get; set; }
        IButtonContentViewModel PlusButton { get; set; }

        string Cost { get; set; }
        IButtonContentViewModel Icon { get; set; }

        string Title { get; set; }

        bool ShowLine { get; set; }

        void ManualUpdate(IIngredientControlInfo info, IWindowInfo window);
    }
}
