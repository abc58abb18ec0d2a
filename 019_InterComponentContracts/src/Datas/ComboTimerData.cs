/*
 * Adds no fields or overrides to the base data type.
 */
namespace InterComponentContracts.Datas
{
    public class ComboTimerData : ComponentBase.Data
    {
    }
}
