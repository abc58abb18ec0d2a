/*
 * Immutable wrapper for a nullable session state code; null is stored as given.
 */
namespace Entities.Models
{
    public class CashRegisterSessionState
    {
        public int? SessionState { get; }

        public CashRegisterSessionState(int? state)
        {
            SessionState = state;
        }
    }
}
