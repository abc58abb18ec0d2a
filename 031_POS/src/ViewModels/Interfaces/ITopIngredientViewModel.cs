/*
 * Visible, clearable model with a header button, refreshed through ManualUpdate from an ingredient
 * control description and window info.
 */
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface ITopIngredientViewModel : IViewModel, IVisibleViewModel, ICleanableViewModel
    {
        IButtonTopViewModel HeaderBtn { get; set; }

        void ManualUpdate(ITopIngredientControlInfo info, IWindowInfo window);
    }
}
