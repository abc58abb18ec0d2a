/*
 * Carries no fields, so only its type tells this message apart.
 */
namespace InterComponentContracts.Datas
{
    public class ComboTimerData
    {
    }
}
