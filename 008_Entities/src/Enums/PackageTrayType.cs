/*
 * Undefined is 0, so default-initialized fields and variables hold Undefined.
 */
namespace Entities.Enums
{
    public enum PackageTrayType
    {
        Undefined,
        None,
        Package,
        Tray
    }
}
