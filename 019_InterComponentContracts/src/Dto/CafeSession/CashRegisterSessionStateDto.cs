/*
 * Holds one nullable session state integer, which stays null when no value has been set.
 */
namespace InterComponentContracts.Dto.CafeSession
{
    public class CashRegisterSessionStateDto
    {
        public int? SessionState { get; set; }
    }
}
