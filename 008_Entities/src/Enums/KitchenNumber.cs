/*
 * Numbering starts at 1, so the default value zero matches no named member.
 */
namespace Entities.Enums
{
    public enum KitchenNumber
    {
        First = 1,
        Second = 2
    }
}
