/*
 * Describes one ingredient row: minus, plus and icon buttons, a line flag and a cost kept as text.
 */
namespace POS.Models.Interfaces;

public interface IIngredientControlInfo : IInfo
{
    IButtonCoreControlInfo MinusButton { get; set; }
    IButtonCoreControlInfo PlusButton { get; set; }
    IButtonCoreControlInfo Icon { get; set; }
    bool ShowLine { get; set; }
    string Cost { get; set; }
}
