/*
 * A grid-placed control that holds ingredient entries and a separate top-ingredient array.
 */
namespace POS.Models.Interfaces;

public interface IIngredientsControlInfo : IControlInfo
{
    IIngredientControlInfo[] Ingredients { get; set; }
    ITopIngredientControlInfo[] TopIngredients { get; set; }
}
