/*
 * Ingredients control: a title, arrays of top and regular ingredient view-models, and an Updated
 * timestamp.
 */
using System;
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface IIngredientsViewModel : IControlViewModel, IViewModel, IVisibleViewModel, ICleanableViewModel
    {
        String Title { get; set; }

        ITopIngredientViewModel[] TopIngredients { get; set; }

        IIngredientViewModel[] Ingredients { get; set; }

        DateTime Updated { get; set; }
    }
}
