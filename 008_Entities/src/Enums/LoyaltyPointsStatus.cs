/*
 * Loyalty points states; Undefined is zero, the value of an unset field.
 */
namespace Entities.Enums
{
    public enum LoyaltyPointsStatus
    {
        Undefined,
        UnknownBalance,
        CanWriteOff,
        WriteOffNotAvailable,
        WriteOffCompleted,
    }
}
