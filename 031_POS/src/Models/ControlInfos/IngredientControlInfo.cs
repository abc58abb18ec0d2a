/*
 * Holds one ingredient row: minus, plus and icon buttons, a cost string and a flag for showing a
 * line.
 */
using POS.Models.Interfaces;

namespace POS.Models.ControlInfos
{
    public class IngredientControlInfo : IIngredientControlInfo
    {
        public IButtonCoreControlInfo MinusButton { get; set; }
        public IButtonCoreControlInfo PlusButton { get; set; }
        public IButtonCoreControlInfo Icon { get; set; }
        public bool ShowLine { get; set; }
        public string Cost { get; set; }

        /// <summary>
        /// Only Cost and ShowLine are set here; the three buttons start null.
        /// </summary>
        public IngredientControlInfo()
        {
            Cost = string.Empty;
            ShowLine = false;
        }
    }
}
