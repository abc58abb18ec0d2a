/*
 * Builds a modifier command from grill modifier input whose last character is a marker. That
 * character is removed from the caller's input through the ref parameter.
 */
using ViewComponent.View;

namespace ViewComponent.Input.ReturnsActionAndState
{
    /// <summary>
    /// Обработка действия с "_" в окне модификаторов гриля.
    /// </summary>
    internal class ProcessGrillModifierUnderscoreInput
    {
        public ActionAndState Process(
            ref string input,
            GrillMenuData grillMenuData)
        {
            var result = new ActionAndState();
            var lastChar = input[input.Length - 1];
            input = input.Substring(0, input.Length - 1);

            result.ControllerUserAction = $"Modificator {grillMenuData.selectedModificators} ";
            // Only '-' is kept as a sign. "Cheese-" with selectedModificators printing as 3 gives
            // "Modificator 3 - Cheese". Any other last character gives "Modificator 3  Cheese",
            // with two spaces.
            if (lastChar is '-')
                result.ControllerUserAction += $"-";
            result.ControllerUserAction += $" {input}";
            result.ComponentState = States.SendUserActionToController;

            return result;
        }
    }
}
