/*
 * Creates ingredient view-models; the overload is chosen by the info type and yields a regular or
 * a top ingredient.
 */
using POS.Models.Interfaces;

namespace POS.ViewModels.Interfaces
{
    public interface IIngredientFactory
    {
        IIngredientViewModel Create(IIngredientControlInfo info, IWindowInfo window);

        ITopIngredientViewModel Create(ITopIngredientControlInfo infoTop, IWindowInfo window);
    }
}
