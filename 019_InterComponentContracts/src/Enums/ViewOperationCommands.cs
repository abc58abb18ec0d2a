/*
 * Seven view operations numbered implicitly, from StopListSelected as 0 to Modificator as 6.
 */
namespace InterComponentContracts.Enums
{
    public enum ViewOperationCommands
    {
        StopListSelected,
        Selected,
        AddComboPart,
        AddCombo,
        AddProduct,
        ClearSauce,
        Modificator
    }
}
